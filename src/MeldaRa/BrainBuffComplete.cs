/*
 * Shows a modal "buff completed" overlay with a dimmed backdrop and a centred white window, then
 * runs the completion flow when the user accepts. The constructor builds the labels, rating
 * control and commands, lays them out (Create, or CreatePhone on phones), and leaves the overlay
 * hidden and input-transparent. Open attaches it to a parent grid, fills the medal and texts from
 * the current trophy or buff, and animates it in. The accept command records the rating, opens a
 * ShareCompletion view on the same parent grid, closes this overlay, starts a new buff and updates
 * the account. Close animates out and detaches it again.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Xamarin.Forms;
using XLabs.Enums;
using BelmeTix;

namespace MeldaRa {

    /// <summary>
    /// The control is a single-cell Grid, so the backdrop and the window are stacked in the same
    /// cell.
    /// </summary>
    public class BrainBuffComplete : Grid
    {
        #region Private members

        /// <summary>
        /// Re-entry guard shared by both commands; while it is set, further taps on either command
        /// do nothing.
        /// </summary>
        private Boolean _ButtonPressed;

        private Command _CancelCommand;
        private Command _AcceptCommand;

        private Dictionary<String, RxImageButton> _Buttons = new Dictionary<string, RxImageButton>();
        
        private Grid _Layout;
        
        private RxLabel _Title;
        private RxLabel _Desc;
        private RxLabel _Name;
        private RxLabelRating _Rating;

        private Image _CompletionMedal;

        private Frame _Window;
        private RxImageButton _CancelButton;
        private RxImageButton _AcceptButton;

        /// <summary>
        /// Category of the completed buff, set in Open and passed to ShareCompletion. The trophy
        /// branch of Open sets it to empty, and when Open finds no buff it keeps the value from an
        /// earlier call.
        /// </summary>
        private String _CategoryStr;

        /// <summary>
        /// Duration in milliseconds for both the fade and the scale animations, so the two finish
        /// together.
        /// </summary>
        private uint _FADESPEED = 450;

        /// <summary>
        /// Set by Open. Close removes this control from it, and the accept command opens the share
        /// view on it.
        /// </summary>
        private Grid _ParentGrid;

        #endregion

        #region Constructors
        
        public BrainBuffComplete() 
        {
            this.Padding = 0;
            this.RowSpacing = 0;
            this.ColumnSpacing = 0;
            this.BackgroundColor = Color.Transparent;
            this.HorizontalOptions = LayoutOptions.Fill;
            this.VerticalOptions = LayoutOptions.Fill;

            this.RowDefinitions = new RowDefinitionCollection {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
            };

            this.ColumnDefinitions = new ColumnDefinitionCollection {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            };

            // Full-size 40% black layer that dims whatever is behind the window; it is
            // input-transparent, so it never handles taps itself.
            this.Children.Add(new Button
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = new Color(0, 0, 0, 0.4),
                BorderRadius = 0,
                InputTransparent = true
            }, 0, 0);

            // Row 0 takes the remaining height for the medal and texts, row 1 is twice the large
            // label size for the rating, and row 2 is one extra-large label size for the button.
            // The columns split the width 35 to 65 between the medal and the texts.
            _Layout = new Grid
            {
                Padding = new Thickness(Preferences._PaddingLarge, Preferences._PaddingXLarge),
                RowSpacing = Preferences._Padding,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions = new RowDefinitionCollection {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL*2, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(RxFonts.LabelSizeXL, GridUnitType.Absolute) },
                },
                ColumnDefinitions = new ColumnDefinitionCollection {
                    new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) }
                }
            };

            // On a phone the window is the full screen width and 90% of the height. Otherwise it
            // is 55% of each, so a 1000-unit-wide screen gives a 550-unit-wide window.
            _Window = new Frame {

                BackgroundColor = Color.White,
                OutlineColor =  Color.Silver,

                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,

                WidthRequest = App.IsPhone ? Preferences.ScreenWidth : Preferences.ScreenWidth*0.55f,
                HeightRequest = App.IsPhone ? Preferences.ScreenHeight*0.90f : Preferences.ScreenHeight*0.55f,

                Content = _Layout,

            };

            // Close only starts the animation on the main thread and returns at once, so the guard
            // is cleared right away.
            _CancelCommand = new Command((obj)=>{

                if(!_ButtonPressed) {

                    _ButtonPressed = true;

                    Close();

                    _ButtonPressed = false;

                }

            });

            // The guard stays set across every await, so taps made while the service calls are
            // pending are ignored until the whole sequence ends.
            _AcceptCommand = new Command(async (obj)=>{

                if(!_ButtonPressed) {

                    _ButtonPressed = true;

                    // Passes the selected rating value, or an empty string if there is no rating
                    // control.
                    await UserBuffService.Complete(_Rating != null ? _Rating.Value : "");

                    // The share view is opened on the parent grid before this overlay closes, so
                    // the user goes straight from one to the other.
                    ShareCompletion v = new ShareCompletion();
                    v.IsVisible = false;

                    if(v != null) {
                        v.Open(_ParentGrid, _CategoryStr, null, null, null);
                    }

                    Close();

                    // A new buff is only requested after the completion call has finished and the
                    // share view has been opened.
                    await UserBuffService.CreateNewBuff("");

                    await AccountService.Instance.Update(AccountService.Instance.Account, true);
                    
                    _ButtonPressed = false;
                }

            });

            // Placeholder title built at construction; Open overwrites it each time it runs.
            String _TitleStr = String.Format(Strings.Get("dashboard.completed.welldone"), AccountService.Instance.Account.Username);
            _Title = new RxLabel {
                IsEnabled = false,
                Text = _TitleStr,
                TextColor = RxColors.GAME_TEXT_COLOR,
                FontFamily = RxFonts.FontnameTitle,
                FontSize = App.IsPhone ? RxFonts.FontsizeXL : (RxFonts.FontsizeXL+RxFonts.FontsizeL)*0.5,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };

            _Name = new RxLabel {
                IsEnabled = false,
                Text = AccountService.Instance.Account.GetName(),
                TextColor = RxColors.GAME_TEXT_COLOR,
                FontFamily = RxFonts.FontnameTitle,
                FontSize = RxFonts.FontsizeL,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };

            String _DescStr = Strings.Get("CompletedBuff"); 
            _Desc = new RxLabel {
                IsEnabled = false,
                Text = _DescStr,
                TextColor = RxColors.GAME_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThin,
                FontSize = RxFonts.FontsizeMPlus,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };

            _CompletionMedal = new Image {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };

            // Rating choices one to five, passed as strings; the selected one reaches
            // UserBuffService.Complete as the rating value.
            List<String> _Options = new List<string>(){"1", "2", "3", "4", "5"};
            _Rating = new RxLabelRating(_Options)
            {
                Text = Strings.Get("Rating"),
                TextColor = RxColors.GAME_TEXT_COLOR,
                Orientation = ImageOrientation.ImageToRight,
                Padding = Preferences._PaddingLarge
            };
            _Rating.Clicked += OnRatingClicked;

            // The phone layout is the same as the default layout with a few properties changed
            // afterwards.
            if(App.IsPhone) CreatePhone();
            else Create();

            this.Children.Add(_Window, 0, 0);
            // The overlay stays hidden and ignores touches until Open runs.
            this.InputTransparent = true;
            this.IsVisible = false;
        }

        /// <summary>
        /// Children added later to the same cell are drawn above earlier ones, so each background
        /// button is added before the content placed over it.
        /// </summary>
        private void Create() {

            _CancelButton = FactoryControls.CreateDefaultButton(Strings.Get("dashboard.completed.share"), _CancelCommand);
            _CancelButton.HorizontalOptions = LayoutOptions.Start;

            _AcceptButton = FactoryControls.CreateDefaultButton(Strings.Get("dashboard.donebutton"), _AcceptCommand);
            _AcceptButton.HorizontalOptions = LayoutOptions.End;

            _CancelButton.VerticalOptions = LayoutOptions.End;
            _AcceptButton.VerticalOptions = LayoutOptions.End;

            // Spans both columns and all three rows to give the whole layout a white background
            // with rounded corners.
            _Layout.Children.Add(new Button
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = new Color(1, 1, 1),
                BorderRadius = (int)Preferences._Padding,
                InputTransparent = true
            }, 0, 2, 0, 3);

            _Layout.Children.Add(new StackLayout {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Children = {
                    _Title,
                    new ContentView {HeightRequest=Preferences._Padding},
                    _Desc
                }
            }, 1, 0);

            _Layout.Children.Add(_CompletionMedal, 0, 0);

            // Panel-coloured background for row 1 across both columns; the rating added next
            // covers it.
            _Layout.Children.Add(new Button{
                BackgroundColor = RxColors.PANEL_BKG_COLOR,
                BorderRadius = (int)Preferences._Padding,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
            }, 0, 2, 1, 2);
            _Layout.Children.Add(_Rating, 0, 2, 1, 2);
            _Layout.Children.Add(_AcceptButton, 0, 2, 2, 3);
        }

        /// <summary>
        /// Calls Create first and then changes it: the layout sits at the top at full screen width,
        /// and the accept button stretches across the row.
        /// </summary>
        private void CreatePhone() 
        {
            Create();

            _Layout.HorizontalOptions = LayoutOptions.Fill;
            _Layout.VerticalOptions = LayoutOptions.Start;

            _Layout.WidthRequest = Preferences.ScreenWidth;

            _AcceptButton.HorizontalOptions = LayoutOptions.Fill;

        }

        #endregion

        #region Other methods

        /// <summary>
        /// Expected order is Open, then Close (directly or through a command); Close removes the
        /// control from the parent, and the next Open adds it again.
        /// </summary>
        public void Open(Grid pParentGrid) {

            _ParentGrid = pParentGrid;

            if(_ParentGrid != null){
                // Spans every column and row of the parent, so the overlay covers the whole parent
                // grid.
                _ParentGrid.Children.Add(this, 0, _ParentGrid.ColumnDefinitions.Count, 0, _ParentGrid.RowDefinitions.Count);
            }

            String _Cup = UserTrophyService.GetValidTrophyKey();
            
            // Default medal when no trophy or buff supplies one.
            String _Medal = "white";
            UserBuff _CurrentUserBuff = null;

            String _TitleText = "";
            String _TitleName = "";
            String _TitleDesc = "";

            if(!String.IsNullOrEmpty(AccountService.Instance.Account.CurrentUserBuffId)) {
                 _CurrentUserBuff = UserBuffService.Get(AccountService.Instance.Account.CurrentUserBuffId);
            }

            // A valid trophy key takes priority over the buff. If either the buff or the trophy is
            // missing here, the medal stays "white" and all three texts stay empty.
            if(!String.IsNullOrEmpty(_Cup)) {

                Trophy q = TrophyService.GetTrophy(_Cup);

                if(_CurrentUserBuff != null && q != null) { 
                    _Medal =  q.Title;
                    _TitleText = Strings.Get(TrophyService.Convert(q.Title));
                    _TitleName = "";
                    _TitleDesc = Strings.Get(TrophyService.Convert(q.Description));
                    _CategoryStr = "";
                }

            }else {

                if(_CurrentUserBuff != null) {
                    // The "ct_" prefix is removed from the category. For example, a category
                    // "ct_focus" with language "en" gives "buff_completed_focus_en.png", and on
                    // iOS the path is prefixed with the images/buff_completed/ folder.
                    _Medal = App.IOS ? "images/buff_completed/buff_completed_" + _CurrentUserBuff.Category.Replace("ct_", "") + "_" + App.Instance.Language + ".png" : "buff_completed_" + _CurrentUserBuff.Category.Replace("ct_", "") + "_" + App.Instance.Language + ".png";
                    _CategoryStr = _CurrentUserBuff.Category;
                }

                _TitleText = String.Format(Strings.Get("dashboard.completed.welldone"), AccountService.Instance.Account.Username);

                _TitleName = "";
                // Categories containing "app" use the generic timeline text; the rest use a
                // share-title key with the category suffix.
                if(_CurrentUserBuff != null)
                    _TitleDesc = _CurrentUserBuff.Category.Contains("app") ? Strings.Get("timeline.buffcompleted") : Strings.Get("dashboard.facebook.sharetitle." + _CurrentUserBuff.Category.Replace("ct_", ""));
                
            }
            
            // The string is converted to an image source, either a file name or the trophy title.
            if(_CompletionMedal != null) _CompletionMedal.Source = _Medal;
            if(_Title != null) _Title.Text = _TitleText;
            if(_Name != null) _Name.Text = _TitleName;
            if(_Desc != null) _Desc.Text = _TitleDesc;

            this.IsVisible = true;
            this.InputTransparent = true;

            this.Opacity = 0;
            // Starting from zero opacity and zero scale makes the window grow out of its centre
            // while the backdrop fades in.
            _Window.Scale = 0;

            // The fade is not awaited, so it runs alongside the scale; touches are allowed only
            // after the scale animation ends.
            Device.BeginInvokeOnMainThread(async()=> {

                this.FadeTo(1, _FADESPEED, Easing.SinOut);
                await _Window.ScaleTo(1, _FADESPEED, Easing.SinOut);

                this.InputTransparent = false;
            });
        }

        public void Close() 
        {
            // Blocking input first means taps during the fade-out pass through instead of reaching
            // the buttons.
            this.InputTransparent = true;
            
            Device.BeginInvokeOnMainThread(async()=> {

                this.FadeTo(0, _FADESPEED, Easing.SinOut);
                await _Window.ScaleTo(0, _FADESPEED, Easing.SinOut);
        
                // The control is hidden and removed only after the scale-out finishes, so the
                // animation stays visible.
                this.IsVisible = false;

                if(_ParentGrid != null) {
                    _ParentGrid.Children.Remove(this);
                }
            });
        
        }

        #endregion

        #region Listeners

        /// <summary>
        /// Selecting a rating makes the accept button visible, if it has been created.
        /// </summary>
        private void OnRatingClicked(Object pObj, EventArgs pArgs) 
        {
            if(_AcceptButton != null) {
                _AcceptButton.IsVisible = true;
            }
        }

        #endregion

    }

}
