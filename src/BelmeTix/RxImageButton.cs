/*
 * Builds a tappable control from four views stacked in one grid cell: a background image, a
 * transparent Button, an icon image and a label. The images and label ignore input, so taps reach
 * the Button. The Button's own command fades the whole control briefly, then runs the public
 * Command with CommandParameter or, failing that, raises Clicked. Most properties forward to one
 * child view behind a null check with a fixed default. IconOrientation moves the icon to the
 * middle of one edge of the cell by changing its layout options.
 */
using System;
using Xamarin.Forms;


namespace BelmeTix
{
    using XLabs.Enums;


    public class RxImageButton : Grid
    {
        #region Members

        RxLabel mLabel;
        Image mImage;
        Image mIconImage;
        ImageOrientation mOrientation;
        Button mButton;

        /// <summary>
        /// Passed unchanged to Command.Execute, both on a tap and from Execute(); Clicked handlers
        /// never receive it.
        /// </summary>
        public object CommandParameter;

        #endregion

        #region Properties

        /// <summary>
        /// Assigning any value, null included, makes the background image visible. It stays hidden
        /// from the constructor until then, so a button without a Source shows no image.
        /// </summary>
        public ImageSource Source
        {
            get
            {
                return mImage == null ? null : mImage.Source;
            }
            set
            {
                if (mImage != null)
                {
                    mImage.IsVisible = true;
                    mImage.Source = value;
                }
            }
        }
        /// <summary>
        /// Works like Source: the icon is hidden until a value is assigned here, and assigning one,
        /// null included, makes it visible.
        /// </summary>
        public ImageSource IconSource
        {
            get
            {
                return mIconImage == null ? null : mIconImage.Source;
            }
            set
            {
                if (mIconImage != null)
                {
                    mIconImage.IsVisible = true;
                    mIconImage.Source = value;
                }
            }
        }
        public Image Image
        {
            get
            {
                return mImage;
            }
        }
        public Image Icon
        {
            get
            {
				return mIconImage;
            }
        }

        /// <summary>
        /// Returns -1 when there is no icon, the same value Xamarin.Forms uses for an unset size
        /// request.
        /// </summary>
        public double IconWidthRequest
        {
            get
            {
                return mIconImage == null ? -1 : mIconImage.WidthRequest;
            }
            set
            {
                if (mIconImage != null)
                {
                    mIconImage.WidthRequest = value;
                }
            }
        }

        public double IconHeightRequest
        {
            get
            {
                return mIconImage == null ? -1 : mIconImage.HeightRequest;
            }
            set
            {
                if (mIconImage != null)
                {
                    mIconImage.HeightRequest = value;
                }
            }
        }

        public double IconTranslationX
        {
            get
            {
                return mIconImage == null ? 0 : mIconImage.TranslationX;
            }
            set
            {
                if (mIconImage != null)
                {
                    mIconImage.TranslationX = value;
                }
            }
        }

        public double IconTranslationY
        {
            get
            {
				return mIconImage == null ? 0 : mIconImage.TranslationY;
            }
            set
            {
                if (mIconImage != null)
                {
                    mIconImage.TranslationY = value;
                }
            }
        }

		/// <summary>
		/// Plain auto-property that is read at tap time, so it can be swapped after construction
		/// and the next tap uses the new one. While it is set, Clicked is not raised.
		/// </summary>
		public Command Command
		{
			get;
			set;
		}

		/// <summary>
		/// Raised only on a tap while Command is null, with empty EventArgs; Execute() never raises
		/// it.
		/// </summary>
		public event EventHandler Clicked;


        #region Public Properties

        public LineBreakMode LineBreakMode
        {
            get
            {
                return mLabel == null ? LineBreakMode.NoWrap : mLabel.LineBreakMode;
            }
            set
            {
                if (mLabel != null)
                {
                    mLabel.LineBreakMode = value;
                }
            }
        }

        public string FontFamily
        {
            get
            {
                return mLabel == null ? "" : mLabel.FontFamily;
            }
            set
            {
                if (mLabel != null)
                {
                    mLabel.FontFamily = value;
                }
            }
        }

        public double FontSize
        {
            get
            {
                return mLabel == null ? 0.0 : mLabel.FontSize;
            }
            set
            {
                if (mLabel != null)
                {
                    mLabel.FontSize = value;
                }
            }
        }

        public FontAttributes FontAttributes
        {
            get
            {
                return mLabel == null ? FontAttributes.None : mLabel.FontAttributes;
            }
            set
            {
                if (mLabel != null)
                {
                    mLabel.FontAttributes = value;
                }
            }
        }

        public string Text
        {
            get
            {
                return mLabel == null ? "" : mLabel.Text;
            }
            set
            {
                if (mLabel != null)
                {
                    mLabel.Text = value;
                }
            }
        }

        public FormattedString FormattedText
        {
            get
            {
                return mLabel == null ? "" : mLabel.FormattedText;
            }
            set
            {
                if (mLabel != null)
                {
                    mLabel.FormattedText = value;
                }
            }
        }

        public Color TextColor
        {
            get
            {
                return mLabel == null ? Color.Transparent : mLabel.TextColor;
            }
            set
            {
                if (mLabel != null)
                {
                    mLabel.TextColor = value;
                }
            }
        }

        /// <summary>
        /// Moves the label by render translation rather than by layout, so the label's size and the
        /// grid are unaffected. TextPadding writes the same two values.
        /// </summary>
        public double TextTranslationX
        {
            get
            {
                return mLabel == null ? 0 : mLabel.TranslationX;
            }
            set
            {
                if (mLabel != null)
                {
                    mLabel.TranslationX = value;
                }
            }
        }

        public double TextTranslationY
        {
            get
            {
                return mLabel == null ? 0 : mLabel.TranslationY;
            }
            set
            {
                if (mLabel != null)
                {
                    mLabel.TranslationY = value;
                }
            }
        }

        public TextAlignment HorizontalTextAlignment
        {
            get
            {
                return mLabel == null ? TextAlignment.Start : mLabel.HorizontalTextAlignment;
            }
            set
            {
                if (mLabel != null)
                {
                    mLabel.HorizontalTextAlignment = value;
                }
            }
        }

        public TextAlignment VerticalTextAlignment
        {
            get
            {
                return mLabel == null ? TextAlignment.Start : mLabel.VerticalTextAlignment;
            }
            set
            {
                if (mLabel != null)
                {
                    mLabel.VerticalTextAlignment = value;
                }
            }
        }

        /// <summary>
        /// Left and Top become the label's TranslationX and TranslationY, and Right and Bottom are
        /// ignored, so new Thickness(4, 2, 8, 8) shifts the text 4 right and 2 down. The getter
        /// returns new Thickness(TranslationX, TranslationY), which uses X for both left and right
        /// and Y for both top and bottom.
        /// </summary>
        public Thickness TextPadding
        {
            get
            {
                return mLabel == null ? new Thickness(0, 0) : new Thickness(mLabel.TranslationX, mLabel.TranslationY);
            }
            set
            {
                if (mLabel != null)
                {
                    mLabel.TranslationX = value.Left;
                    mLabel.TranslationY = value.Top;
                }
            }
        }

        /// <summary>
        /// Exposes the same label instance that the forwarding properties read and write, for
        /// settings not forwarded here.
        /// </summary>
        public RxLabel Label
        {
            get
            {
                return mLabel == null ? null : mLabel;
            }
        }

        #endregion

      
        /// <summary>
        /// Exposes the inner Button. Replacing its Command would bypass the fade and the
        /// Command/Clicked dispatch set up in the constructor.
        /// </summary>
        public Button Button
        {
            get
            {
                return mButton;
            }
        }


        /// <summary>
        /// The border and colour properties style the inner Button, which covers the whole cell
        /// above the background image. ButtonColor therefore hides that image unless the colour is
        /// transparent or translucent.
        /// </summary>
        public Color BorderColor
		{
			get
			{
				return mButton == null ? Color.Transparent : mButton.BorderColor;
			}
			set
			{
				if (mButton != null)
				{
					mButton.BorderColor = value;
				}
			}
		}

        public double BorderWidth
		{
			get
			{
				return mButton == null ? 0.0 : mButton.BorderWidth;
			}
			set
			{
				if (mButton != null)
				{
					mButton.BorderWidth = value;
				}
			}
		}

		public int BorderRadius
		{
			get
			{
				return mButton == null ? 0 : mButton.BorderRadius;
			}
			set
			{
				if (mButton != null)
				{
					mButton.BorderRadius = value;
				}
			}
		}


		public Color ButtonColor
		{
			get
			{
                return mButton == null ? Color.Transparent : mButton.BackgroundColor;
			}
			set
			{
                if (mButton != null)
                {
                    mButton.BackgroundColor = value;
                }
			}
		}

        /// <summary>
        /// Changes only the icon's alignment inside the shared cell, never the label's, so text and
        /// icon can overlap unless the text is shifted with TextTranslationX/Y or TextPadding. A
        /// value with no case here is still stored but leaves the icon where it was.
        /// </summary>
        public ImageOrientation IconOrientation
        {
            get
            {
                return mOrientation;
            }
            set
            {
                switch (value)
                {
				    // Bottom centre of the cell: End vertically, Center horizontally. The other
				    // cases follow the same pattern for top centre, middle left and middle right.
				    case ImageOrientation.ImageOnBottom: 
				        if (mIconImage != null)
				        {
                            mIconImage.VerticalOptions = LayoutOptions.End;
                            mIconImage.HorizontalOptions = LayoutOptions.Center;
				        }
				        break;
				    case ImageOrientation.ImageOnTop:
				        if (mIconImage != null)
				        {
                            mIconImage.VerticalOptions = LayoutOptions.Start;
                            mIconImage.HorizontalOptions = LayoutOptions.Center;
				        }
				        break;
				    case ImageOrientation.ImageToLeft:
				        if (mIconImage != null)
				        {
                            mIconImage.VerticalOptions = LayoutOptions.Center;
                            mIconImage.HorizontalOptions = LayoutOptions.Start;
				        }
				        break;
				    case ImageOrientation.ImageToRight:
				        if (mIconImage != null)
				        {
                            mIconImage.VerticalOptions = LayoutOptions.Center;
                            mIconImage.HorizontalOptions = LayoutOptions.End;
				        }
				        break;
                }

                mOrientation = value;
            }
        }

        #endregion



        /// <summary>
        /// mIconImage must exist before IconOrientation is assigned, because the setter only
        /// applies layout options to an existing icon. Fill options on the label let it span the
        /// cell, so its own text alignment centres the text.
        /// </summary>
        public RxImageButton()
        {
            BackgroundColor = Color.Transparent;
           
            // default text setup
            mLabel = new RxLabel()
            {
                TranslationX = 0,
                TranslationY = 0,

                Text = "",

                FontFamily = RxFonts.FontnameThin,
                FontSize = RxFonts.FontsizeM,

                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,

                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,

                LineBreakMode = LineBreakMode.WordWrap,
                InputTransparent = true
            };

            // default setup
            mImage = new Image()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Hidden until Source is set; ignoring input keeps it from taking touches meant for
            // the Button.
            mImage.IsVisible = false;
            mImage.InputTransparent = true;

            mIconImage = new Image();
            mIconImage.IsVisible = false;
            // The icon sits above the Button in the stack, so without InputTransparent taps on it
            // would never reach the Button.
            mIconImage.InputTransparent = true;

            // default
            IconOrientation = ImageOrientation.ImageToLeft;

            mButton = new Button()
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,

                Command = new Command( async (o) =>
                {
                    // Both fades are awaited, so Command or Clicked runs about 100 ms after the
                    // tap, once opacity is back at 1.0. The inner Command has no CanExecute, so a
                    // second tap during the fade starts another run of this lambda.
                    await this.FadeTo(0.5, 50, Easing.CubicInOut);
                    await this.FadeTo(1.0, 50, Easing.CubicIn);

                    // Command takes precedence over Clicked. Clicked gets this control as sender.
                    if (Command != null)
                    {
                        Command.Execute(CommandParameter);
                    }
                    else if (Clicked != null)
                    {
                        Clicked(this, new EventArgs());
                    }
                })
            };


            // One star row and one star column make a single cell that all four children share and
            // fill.
            RowDefinitions = new RowDefinitionCollection { new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) } };
            ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } };

            // Add order sets drawing order: the background image at the bottom, then the Button,
            // then the icon, then the label on top.
            Children.Add(mImage, 0, 0);
            Children.Add(mButton, 0, 0);
            Children.Add(mIconImage, 0, 0);
            Children.Add(mLabel, 0, 0);
        }


        /// <summary>
        /// Unlike a tap, this runs Command with CommandParameter straight away, with no fade, and
        /// does nothing when only Clicked is set.
        /// </summary>
        public void Execute()
        {
            if (Command != null)
            {
                Command.Execute(CommandParameter);
            }
        }


    }


}
