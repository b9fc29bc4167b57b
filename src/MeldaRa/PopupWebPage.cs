/*
 * Web page shown as a popup with its own back header. Create replaces the base layout with a
 * default screen grid that holds the popup header in row 0 and the web view in row 1. It also
 * hooks page-load completion. After a load, a script sets the page font size to match the app font
 * scale. The hardware back button runs the header's back command.
 */
using System;

using BelmeTix;
using Xamarin.Forms;
using XLabs.Platform.Services.Media;

namespace MeldaRa
{
    public class PopupWebPage : AppHTMLPage
    {
        public PopupWebPage(string pTitle, string pUrl, bool pUseHTMLString = false)
            : base(pTitle, pUrl, pUseHTMLString)
        {
        }

        private MeldaRaPopupHeader HeaderGrid;

        protected override void Create()
        {
            base.Create();

            HeaderGrid = FactoryControls.CreatePopupHeader();
            // The header back button reuses the base page's return command, so the header and the
            // hardware back button do the same thing.
            HeaderGrid.BackCommand = _ReturnCmd;
            HeaderGrid.Title = _TitleText;


            _Layout = FactoryControls.CreateDefaultScreenGrid();
            _Layout.Children.Add(HeaderGrid, 0, 0);
            _Layout.Children.Add(_WebView, 0, 1);

            Content = _Layout;

            OnLoadFinishedDelegate += OnLoadFinished;
            // _OpeningBack stays true from creation until the first page load finishes.
            _OpeningBack = true;
        }

        protected override void CreatePhone()
        {
            base.CreatePhone();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            BelmeTix.RxStats.LogPage("Popup page." + Title);
        }

        private void OnLoadFinished(object pObject, EventArgs pArgs)
        {
            _OpeningBack = false;
            // The script runs on the main thread, 100 ms after the load. Default scale gives size
            // 16 and Large gives 18. Any other scale injects nothing.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await System.Threading.Tasks.Task.Delay(100);

                switch (RxFonts.FontScale)
                {
                    case RxFonts.TScaleSize.Default:
                        _WebView.InjectJavaScript("SetFontSize(16)");
                        break;
                    case RxFonts.TScaleSize.Large:
                        _WebView.InjectJavaScript("SetFontSize(18)");
                        break;
                }
            });
        }

        protected override bool OnBackButtonPressed()
        {
            if (HeaderGrid != null && HeaderGrid.BackCommand != null)
                HeaderGrid.BackCommand.Execute(this);
            // Always reports the event as handled, so the back command is the only back action.
            return true;
        }
    }
}
