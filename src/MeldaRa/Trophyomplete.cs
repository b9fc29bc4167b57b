/*
 * Shows a modal congratulation overlay with the completion medal for the current buff, the user's
 * name and an OK button. The constructor builds a dimmed full-size backdrop and a centered window
 * sized differently on phones, and leaves the overlay hidden and input-transparent. Open inserts
 * it over a parent grid, refreshes the medal and animates it in, and it only takes input once the
 * scale-in ends. Close makes it input-transparent at once, fades it out, hides it and removes it
 * from that grid. The OK button's command calls Close behind a reentry flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using BelmeTix;

namespace MeldaRa
{
    public class Trophyomplete : Grid
    {
        #region Vars
        public string INSTRUCTIONS = "Instructies";
        public string SAFE_PRACTICES = "Veilig oefenen";
        public string PRIVACY = "Privacy";
        public string ACCOUNT = "Uw account";
        public string SMALLER_TEXT = "-A";
        public string LARGER_TEXT = "A+";
        public string LOGOUT = "Afmelden";
        /// <summary>
        /// Reentry flag for the accept action. It is cleared as soon as Close returns, and Close
        /// returns right after posting its animation to the main thread.
        /// </summary>
        bool _ButtonPressed = false;

        Command _AcceptCommand;
        Dictionary<string, RxImageButton> _Buttons = new Dictionary<string, RxImageButton>();

        Grid _Layout;
        RxLabel _Title;
        Image _CompletionMedal;

        Frame _Window;
        /// <summary>
        /// Duration in milliseconds of the fade and scale animations in Open and Close.
        /// </summary>
        uint _FADESPEED = 450;
        /// <summary>
        /// The grid the overlay was last added to in Open; Close removes the overlay from it.
        /// </summary>
        Grid _ParentGrid = null;
        #endregion

        #region Startup
        public Trophyomplete()
            : base()
        {
            Padding = new Thickness(0);
            RowSpacing = 0;
            ColumnSpacing = 0;
            BackgroundColor = Color.Transparent;
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Fill;

            RowDefinitions = new RowDefinitionCollection { 
               new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
            };

            ColumnDefinitions = new ColumnDefinitionCollection { 
               new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            };

            // Semi-transparent black backdrop covering the whole overlay. It is input-transparent,
            // so it does not handle taps itself.
            Children.Add(new Button
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = new Color(0, 0, 0, 0.4),
                BorderRadius = 0,
                InputTransparent = true
            }, 0, 0);

            // Window content over two equal columns: row 0 holds the medal and title, row 1 is a
            // fixed row twice LabelSizeL high, and the bottom row holds the OK button.
            _Layout = new Grid
            {
                Padding = new Thickness(Preferences._PaddingLarge, Preferences._PaddingXLarge),
                RowSpacing = Preferences._Padding,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{ Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition{ Height = new GridLength(RxFonts.LabelSizeL * 2, GridUnitType.Absolute) },
                    new RowDefinition{ Height = new GridLength(RxFonts.LabelSizeXL, GridUnitType.Absolute) }
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }
                }
            };

            // On phones the window is the full screen width and 90% of the screen height; on other
            // devices it is 55% of each.
            _Window = new Frame()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                OutlineColor = Color.Silver,
                WidthRequest = (App.IsPhone) ? Preferences.ScreenWidth : Preferences.ScreenWidth * 0.55,
                HeightRequest = (App.IsPhone) ? Preferences.ScreenHeight * 0.9 : Preferences.ScreenHeight * 0.55,
                Content = _Layout
            };

            _AcceptCommand = new Command((obj) =>
            {
                if (_ButtonPressed == false)
                {
                    _ButtonPressed = true;

                    Close();

                    _ButtonPressed = false;
                }
            });

            // The localized "Congratulations" string is used as a format pattern, with the account
            // name as argument {0}.
            var tTitle = String.Format(Strings.Get("Congratulations"), AccountService.Instance.Account.GetName());

            _Title = new RxLabel()
            {
                IsEnabled = false,
                Text = tTitle,
                TextColor = RxColors.GAME_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeL,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
         

            Strings.ConvertToFormatText(_Title);


            // Medal image name for the current buff, falling back to "white" when there is no
            // current buff id or no buff is found. For category "ct_focus" and language "nl" it is
            // "images/nl/ctfocuscomplete" on iOS and "buff_completed_focus_nl" elsewhere.
            var buffStr = "white";
            UserBuff ub = null;
            if (!String.IsNullOrEmpty(AccountService.Instance.Account.CurrentUserBuffId))
            {
                ub = UserBuffService.Get(AccountService.Instance.Account.CurrentUserBuffId);
            }
            if(ub != null)
            {
                buffStr = (App.IOS) ? "images/" + App.Instance.Language + "/" + ub.Category.Replace("_","") + "complete" : "buff_completed_" + ub.Category.Replace("ct_", "") + "_" + App.Instance.Language;
            }

            _CompletionMedal = new Image()
            {
                Source = buffStr,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = ModelSettings.ScaleUniform(150)
            };

            if (App.IsPhone)
            {
                CreatePhone();
            }
            else
            {
                Create();
            }

            Children.Add(_Window, 0, 0);

            // Stays hidden and input-transparent until Open is called.
            InputTransparent = true;
            IsVisible = false;
        }

        void Create()
        {
            RxImageButton tOKButton = FactoryControls.CreateDefaultButton(Strings.Get("OK"), _AcceptCommand);
            tOKButton.HorizontalOptions = LayoutOptions.End;
            tOKButton.VerticalOptions = LayoutOptions.End;

            // White rounded background spanning both columns and all three rows. It is added first
            // so the title, medal and button sit on top of it.
            _Layout.Children.Add(new Button()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = new Color(1, 1, 1),
                BorderRadius = (int)Preferences._Padding,
                InputTransparent = true
            }, 0, 2, 0, 3);
            
            _Layout.Children.Add(_Title, 1, 0);
            _Layout.Children.Add(_CompletionMedal, 0, 0);
            // The OK button spans both columns of the bottom row and is aligned to the
            // bottom-right corner.
            _Layout.Children.Add(tOKButton, 0, 2, 2, 3);
        }

        /// <summary>
        /// Builds the same content as Create, then pins the layout to the top and to the full
        /// screen width.
        /// </summary>
        void CreatePhone()
        {
            Create();

            _Layout.HorizontalOptions = LayoutOptions.Fill;
            _Layout.VerticalOptions = LayoutOptions.Start;
            _Layout.WidthRequest = Preferences.ScreenWidth;
        }
        #endregion

        #region Functions
        /// <summary>
        /// A null grid is allowed; the overlay is then not inserted anywhere but is still animated.
        /// The span 0..ColumnDefinitions.Count by 0..RowDefinitions.Count covers every cell of the
        /// parent.
        /// </summary>
        public void Open(Grid pParentGrid)
        {
            _ParentGrid = pParentGrid;

            if (_ParentGrid != null)
            {
                _ParentGrid.Children.Add(this, 0, _ParentGrid.ColumnDefinitions.Count, 0, _ParentGrid.RowDefinitions.Count);
            }

            // Recomputed here so the medal matches the buff that is current when the overlay
            // opens, not when it was constructed.
            var buffStr = "white";
            UserBuff ub = null;

            if (!String.IsNullOrEmpty(AccountService.Instance.Account.CurrentUserBuffId))
            {
                ub = UserBuffService.Get(AccountService.Instance.Account.CurrentUserBuffId);
            }
            if (ub != null)
            {
                buffStr = (App.IOS) ? "images/" + App.Instance.Language + "/" + ub.Category.Replace("_", "") + "complete" : "buff_completed_" + ub.Category.Replace("ct_", "") + "_" + App.Instance.Language;
            }

            _CompletionMedal.Source = buffStr;
            IsVisible = true;
            InputTransparent = true;
            // Opacity and window scale start at 0 so the animation below grows the window from
            // nothing.
            Opacity = 0;
            _Window.Scale = 0;

            Device.BeginInvokeOnMainThread (async () =>
            {
                // The fade is not awaited, so it runs alongside the scale; the overlay only takes
                // input once the scale has finished.
                this.FadeTo(1, _FADESPEED, Easing.SinOut);
                await _Window.ScaleTo(1, _FADESPEED, Easing.SinOut);
                this.InputTransparent = false;
            });
        }

        public void Close()
        {
            // The overlay stops taking input before the fade-out animation is posted.
            InputTransparent = true;

            Device.BeginInvokeOnMainThread(async () =>
            {
                this.FadeTo(0, _FADESPEED, Easing.SinOut);
                await _Window.ScaleTo(1, _FADESPEED, Easing.SinOut);
                this.IsVisible = false;

                if (_ParentGrid != null)
                {
                    _ParentGrid.Children.Remove(this);
                }
            });
        }

        /// <summary>
        /// Same guarded close as the body of _AcceptCommand.
        /// </summary>
        void OnAccept(object obj)
        {
            if (_ButtonPressed == false)
            {
                _ButtonPressed = true;

                Close();

                _ButtonPressed = false;
            }
        }

        #endregion
    }
}
