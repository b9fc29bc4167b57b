/*
 * Shows the introduction HTML for the app's current language and lets the user go back to language
 * selection or forward to sign-in. Each navigation swaps a new page into this page's place on the
 * stack. CreateGeneral builds the back command, and Create and CreatePhone each build a layout
 * with the web view above a hidden Next button. IsReady reveals that button once the base page
 * reports readiness. One _ButtonPressed flag guards the navigation commands against double taps.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using BelmeTix;
using Xamarin.Forms;

namespace MeldaRa
{
	/// <summary>
    /// Instruction page. Back leads to language selection, next to sign in.
    /// </summary>
    public class InstructionPage : AppHTMLPage
    {
        /// <summary>
        /// To make sure we don't double tap.
        /// </summary>
        private bool _ButtonPressed = false;

        /// <summary>
        /// The confirm button.
        /// </summary>
        private RxImageButton _ConfirmBtn;

        /// <summary>
        /// Goes back to the language page.
        /// </summary>
        private Command _BackCommand = null;

        /// <summary>
        /// Tracks the language that the html was in, to avoid redirects being triggered multipel times.
        /// </summary>
        private string _Language = "";

        /// <summary>
        /// The HTML file name is the current language code plus "-introduction.html", taken once
        /// when the page is constructed.
        /// </summary>
        public InstructionPage(bool pUseHTMLString = false) : base(Strings.Get("Instructions"), App.Instance.Language + "-introduction.html", false)
		{
			
		}

		/// <summary>
		/// Builds the back command shared by both layouts after the base setup has run.
		/// </summary>
		protected override void CreateGeneral()
		{
			base.CreateGeneral ();
			//Nav commands
			_BackCommand = new Command(async (object o) =>
			{
				// Drops a tap that arrives while a previous navigation is still running.
				if (!_ButtonPressed)
				{
					_ButtonPressed = true;

                    LanguagePage lPage = new LanguagePage();
                    // Inserting the language page below this one and then popping leaves the
                    // language page in this page's place, so going back does not grow the stack.
                    base.Navigation.InsertPageBefore(lPage, this);
                    await base.Navigation.PopAsync();

					// Cleared only after the pop finishes, so repeated taps during the transition
					// are ignored.
					_ButtonPressed = false;
				}
			});
		}
		/// <summary>
		/// OnCreate this instance.
		/// </summary>
		protected override void Create()
		{
			base.Create ();
            //Create commands

            var lHeader = FactoryControls.CreatePopupHeader();
            lHeader.DisableTips();
            lHeader.BackCommand = _BackCommand;

            var lTopbarCommand = new Command((object obj) =>
            {
                string lLanguageStr = obj as string;
                if (!_ButtonPressed)
                {
                    if (!string.IsNullOrEmpty(lLanguageStr) && string.Compare(lLanguageStr, _Language) != 0)
                    {
                        _ButtonPressed = true;

                        RxStats.LogAction("buttonpressed", "instruction language " + lLanguageStr);

                        if (string.Compare(lLanguageStr, "en") == 0)
                            SetUrl("en-toptips.html");
                        else if (string.Compare(lLanguageStr, "de") == 0)
                            SetUrl("de-toptips.html");
                        else if (string.Compare(lLanguageStr, "fr") == 0)
                            SetUrl("fr-toptips.html");

                        _Language = lLanguageStr;
                    }
                }
            });

            var lNavCommand = new Command(new Action<object>((object o) =>
            {
                if (_ButtonPressed)
                    return;
                // Set before dispatching, so a second tap that lands before the queued navigation
                // runs is ignored.
                _ButtonPressed = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Same replace-in-place step as the back command, but with the sign-in page.
                    base.Navigation.InsertPageBefore(new SignInPage(), this);
                    await base.Navigation.PopAsync();

                    _ButtonPressed = false;
                });
            }));

            //CREATE COMPONENTS
            double lYesNoButtonHeight = Preferences._TabHeight;

            _ConfirmBtn = FactoryControls.CreateDefaultButton(Strings.Get("default.paginate.next"), lNavCommand);
            // Hidden until IsReady completes, so Next cannot be pressed before the base page
            // reports ready.
            _ConfirmBtn.IsVisible = false;

            //CREATE LAYOUT
            _Layout = FactoryControls.CreateFullScreenGrid();
            // Adds a row of tab height. The web view goes in row 0 and the Next button in row 1.
            _Layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(lYesNoButtonHeight, GridUnitType.Absolute) });

            // Spans column 0 and row 0 only, the same cell the phone layout uses.
            _Layout.Children.Add(_WebView, 0, 1, 0, 1);
            _Layout.Children.Add(_ConfirmBtn, 0, 1);
            base.Content = _Layout;
        }
        /// <summary>
        /// Create this instance.
        /// </summary>
        protected override void CreatePhone()
        {
            // Builds the same commands and layout as Create, for phones.
            base.CreatePhone();
            //Create commands

            var lHeader = FactoryControls.CreatePopupHeader();
            lHeader.DisableTips();
            lHeader.BackCommand = _BackCommand;

            var lTopbarCommand = new Command((object obj) =>
            {
                string lLanguageStr = obj as string;
                if (!_ButtonPressed)
                {
                    if (!string.IsNullOrEmpty(lLanguageStr) && string.Compare(lLanguageStr, _Language) != 0)
                    {
                        _ButtonPressed = true;

                        RxStats.LogAction("buttonpressed", "instruction language " + lLanguageStr);

                        if (string.Compare(lLanguageStr, "en") == 0)
                            SetUrl("en-toptips.html");
                        else if (string.Compare(lLanguageStr, "de") == 0)
                            SetUrl("de-toptips.html");
                        else if (string.Compare(lLanguageStr, "fr") == 0)
                            SetUrl("fr-toptips.html");

                        _Language = lLanguageStr;
                    }
                }
            });

            var lNavCommand = new Command(new Action<object>((object o) =>
            {
                if (_ButtonPressed)
                    return;
                // Set before the main-thread dispatch so a queued second tap cannot push a second
                // sign-in page.
                _ButtonPressed = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    base.Navigation.InsertPageBefore(new SignInPage(), this);
                    await base.Navigation.PopAsync();

                    _ButtonPressed = false;
                });
            }));

            //CREATE COMPONENTS
            double lButtonSize = ModelSettings.ScaleUniform(50);
            double lButtonSpacing = ModelSettings.ScaleUniform(50);
            double lYesNoButtonHeight = Preferences._TabHeight;

            _ConfirmBtn = FactoryControls.CreateDefaultButton(Strings.Get("default.paginate.next"), lNavCommand);
            // Hidden until IsReady completes, as in Create.
            _ConfirmBtn.IsVisible = false;

            //CREATE LAYOUT
            _Layout = FactoryControls.CreateFullScreenGrid();
            _Layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(lYesNoButtonHeight, GridUnitType.Absolute) });

            // Web view in row 0, Next button in the tab-height row below it.
            _Layout.Children.Add(_WebView, 0, 0);
            _Layout.Children.Add(_ConfirmBtn, 0, 1);
            base.Content = _Layout;
        }

		public override async Task<bool> IsReady()
		{
			// Waits for the base readiness check before the Next button is shown.
			var lResult = await base.IsReady ();

            // Shown once the base check returns, whatever its result, and that result is passed on
            // unchanged.
            _ConfirmBtn.IsVisible = true;

			return lResult;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Logged under the page title with a "Popup page." prefix.
			RxStats.LogPage("Popup page."+Title);
		}
	}
}
