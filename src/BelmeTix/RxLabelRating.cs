/*
 * Shows a text label beside a row of image buttons, one button per string in a list, and lets the
 * user pick one of those strings as a rating. BuildRatings fills a single-row grid with one
 * fixed-width column per value and stores each button in a dictionary keyed by its value. It wires
 * every button to one shared command. That command stores the chosen value, repaints the button
 * images and raises Clicked, and setting Value goes through the same command, so a tap and code
 * behave alike. Orientation replaces Content with a stack that places the label and the grid
 * relative to each other, and most other properties forward to the label or the grid.
 */
using System.Collections.Generic;

using XLabs.Enums;

using Xamarin.Forms;

namespace BelmeTix
{
	public class RxLabelRating : ContentView
	{
		Label mLabel;

		Grid _Ratings;
		List<string> _Values;

		Command _BtnCommand;
		/// <summary>
		/// Set while the command body runs, so a nested execution (for example a Clicked handler
		/// that sets Value) is ignored instead of recursing.
		/// </summary>
		bool _ButtonPressed = false;

        /// <summary>
        /// Keyed by value string: if Values holds the same string twice, the later button replaces
        /// the earlier entry, so only that later button is repainted on selection.
        /// </summary>
        Dictionary<string, RxImageButton> _Buttons = new Dictionary<string, RxImageButton>();
		/// <summary>
		/// Stays null after the constructor until a selection is made or Values is assigned a
		/// non-empty list.
		/// </summary>
		string _Selected;

		ImageOrientation mOrientation;

		/// <summary>
		/// File names given to RxImageSource.FromFile; a change shows on buttons built by the next
		/// BuildRatings or repainted by the next selection.
		/// </summary>
		public string ImageNormal = "star";
		public string ImageHighlite = "starselect";

		/// <summary>
		/// Used as each button's width and height and each grid column's absolute width, so five
		/// values give a grid width request of 5 × ImageSize.
		/// </summary>
		public double ImageSize = ModelSettings.ScaleUniform(40);

		public event System.EventHandler Clicked;

		public ImageOrientation Orientation
		{
			get { return mOrientation; }
			set
			{
                // Each case first adjusts the label and grid layout options, then builds a fresh
                // StackLayout around them; an enum value not listed leaves Content as it was but
                // is still stored below.
                switch (value)
                {
                    case ImageOrientation.ImageOnBottom:
                        if (mLabel != null)
                        {
                            mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                            mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }

                        if (_Ratings != null)
                        {
                            _Ratings.VerticalOptions = LayoutOptions.FillAndExpand;
                            _Ratings.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }

                        var xStk1 = new StackLayout
                        {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Children =
                        {
                            mLabel,
                            _Ratings
                        }
                };
                        this.Content = xStk1;
                        break;
                    case ImageOrientation.ImageOnTop:
                        if (mLabel != null)
                        {
                            mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                            mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }

                        if (_Ratings != null)
                        {
                            _Ratings.VerticalOptions = LayoutOptions.FillAndExpand;
                            _Ratings.HorizontalOptions = LayoutOptions.FillAndExpand;

                        }

                        var xStk2 = new StackLayout
                        {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Children =
                    {
                        _Ratings,
                        mLabel
                    }
                };
                        this.Content = xStk2;
                        break;
                    case ImageOrientation.ImageToLeft:
                        if (mLabel != null)
                        {
                            mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                            mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }

                        if (_Ratings != null)
                        {
                            _Ratings.VerticalOptions = LayoutOptions.FillAndExpand;
                            _Ratings.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }

                        var xStk3 = new StackLayout
                        {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children =
                        {
                            _Ratings,
                            mLabel
                        }
                };
                        this.Content = xStk3;
                        break;
                    // Unlike the other cases, the label starts-and-expands and the grid
                    // ends-and-expands, pushing the stars to the right edge of the row.
                    case ImageOrientation.ImageToRight:
                        if (mLabel != null)
                        {
                            mLabel.VerticalOptions = LayoutOptions.Fill;
                            mLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                        }

                        if (_Ratings != null)
                        {
                            _Ratings.VerticalOptions = LayoutOptions.Fill;
                            _Ratings.HorizontalOptions = LayoutOptions.EndAndExpand;

                        }

                        var xStk4 = new StackLayout
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Horizontal,
                            Children =
                            {
                                mLabel,
                                _Ratings
                            }
                        };
                        this.Content = xStk4;
                        break;
                }

				mOrientation = value;
			}
		}

		public double TextWidthRequest
		{
            // The label is created in the constructor, so in practice these getters forward to it;
            // -1 is only the fallback for a missing label.
            get { return (mLabel != null) ? mLabel.WidthRequest : -1; }
			set { if (mLabel != null) mLabel.WidthRequest = value; }
		}

		public double TextHeightRequest
		{
            get { return (mLabel != null) ? mLabel.HeightRequest : -1; }
			set { if (mLabel != null) mLabel.HeightRequest = value; }
		}

		/// <summary>
		/// The Orientation setter overwrites the label's horizontal and vertical options, so values
		/// set here are lost on the next Orientation change.
		/// </summary>
		LayoutOptions TextHorizontalOptions
		{
            get { return (mLabel != null) ? mLabel.HorizontalOptions : LayoutOptions.Fill; }
			set { if (mLabel != null) mLabel.HorizontalOptions = value; }
		}

		LayoutOptions TextVerticalOptions
		{
            get { return (mLabel != null) ? mLabel.VerticalOptions : LayoutOptions.Fill; }
			set { if (mLabel != null) mLabel.VerticalOptions = value; }
		}

		public LineBreakMode LineBreakMode
		{
            get { return (mLabel != null) ? mLabel.LineBreakMode : LineBreakMode.NoWrap; }
			set { if (mLabel != null) mLabel.LineBreakMode = value; }
		}

		public string FontFamily
		{
            get { return (mLabel != null) ? mLabel.FontFamily : ""; }
			set { if (mLabel != null) mLabel.FontFamily = value; }
		}

		public double FontSize
		{
            get { return (mLabel != null) ? mLabel.FontSize : 0; }
			set { if (mLabel != null) mLabel.FontSize = value; }
		}

		public FontAttributes FontAttributes
		{
            get { return (mLabel != null) ? mLabel.FontAttributes : FontAttributes.None; }
			set { if (mLabel != null) mLabel.FontAttributes = value; }
		}

		public string Text
		{
			get { return (mLabel != null) ? mLabel.Text : ""; }
			set { if (mLabel != null) mLabel.Text = value; }
		}

		public Color TextColor
		{
            get { return (mLabel != null) ? mLabel.TextColor : Color.Transparent; }
			set { if (mLabel != null) mLabel.TextColor = value; }
		}

		public TextAlignment HorizontalTextAlignment
		{
            get { return (mLabel != null) ? mLabel.HorizontalTextAlignment : TextAlignment.Start; }
			set { if (mLabel != null) mLabel.HorizontalTextAlignment = value; }
		}

		public TextAlignment VerticalTextAlignment
		{
            get { return (mLabel != null) ? mLabel.VerticalTextAlignment : TextAlignment.Start; }
			set { if (mLabel != null) mLabel.VerticalTextAlignment = value; }
		}  

		public double ValueWidthRequest
		{
            get { return (_Ratings != null) ? _Ratings.WidthRequest : -1; }
			set { if (_Ratings != null) _Ratings.WidthRequest = value; }
		}

		public double ValueHeightRequest
		{
            get { return (_Ratings != null) ? _Ratings.HeightRequest : -1; }
			set { if (_Ratings != null) _Ratings.HeightRequest = value; }
		}

		public string Value
		{
			get { return _Selected; }
			set 
			{
				// Runs the shared command rather than assigning _Selected directly, so the images
				// repaint and Clicked fires as for a tap. A value set while the command is already
				// running is dropped by its guard.
				if (_BtnCommand != null)
					_BtnCommand.Execute(value);
			}
		}

		public List<string> Values
		{
            get { return _Values; }
			set
			{
				// A non-empty list makes its first entry the selection, but BuildRatings then
				// paints every new button with ImageNormal. An empty or null list keeps the
				// previous _Selected.
				_Values = value;
				if (_Values != null && _Values.Count > 0)
				{
					_Selected = _Values[0];
				}
                // BuildRatings reuses the existing grid, so the grid already inside Content keeps
                // its place and Orientation need not be set again.
                BuildRatings();
			}
		}

		public RxLabelRating(List<string> pValues) : base()
		{
			HorizontalOptions = LayoutOptions.Fill;
			VerticalOptions = LayoutOptions.Fill;

            // Built before BuildRatings and Orientation run, because Orientation puts this label
            // into the stack it creates.
            mLabel = new Label
            {
                Text = "",
                FontFamily = RxFonts.FontnameThin,
                FontSize = RxFonts.FontsizeMPlus,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                LineBreakMode = LineBreakMode.WordWrap
            };

			// Stored directly instead of through the Values setter, so no value is preselected.
			_Values = pValues;
            BuildRatings();

			// Set last because both the label and the grid must already exist to be placed in the
			// stack.
			Orientation = ImageOrientation.ImageOnBottom;
		}

		void BuildRatings()
		{
			// Created only once; later rebuilds clear and refill this same instance.
			if (_Ratings == null)
				_Ratings = new Grid{ Padding = 0, RowSpacing = 0, ColumnSpacing = 0, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };

			_Ratings.Children.Clear();

			if (_Values != null)
			{
				_Ratings.WidthRequest = ImageSize * _Values.Count;
			}

			if (_Buttons != null)
				_Buttons.Clear();
			
			// One command is shared by all buttons and kept across rebuilds. Its body reads
			// _Values and _Buttons when it runs, so it always sees the current list.
			if (_BtnCommand == null)
				_BtnCommand = new Command(

					(obj) =>
					{
						if (!_ButtonPressed && _Buttons != null)
						{
							_ButtonPressed = true;
							// A parameter that is not a string becomes null, which matches no
							// entry, so every star is lit and null is stored.
							var xVal = obj as string;
							_Selected = xVal;
							bool xSet = true;
							// Walks Values in order: entries up to and including the chosen one
							// get ImageHighlite, later ones ImageNormal. Values "1".."5" with "3"
							// chosen lights 1, 2 and 3. A value not in the list is still stored in
							// _Selected and lights every star. Without Values no star is painted.
							foreach (string xStr in _Values ?? new List<string>())
							{
								if (xSet)
								{
                                    if (_Buttons.ContainsKey(xStr))
                                        _Buttons[xStr].Source = RxImageSource.FromFile(ImageHighlite);
								}
								else
								{
									if (_Buttons.ContainsKey(xStr)) _Buttons[xStr].Source = RxImageSource.FromFile(ImageNormal);
								}

								if (xStr == xVal)
								{
									xSet = false;
								}
							}

							// The chosen string, not this view, is passed as the sender, so
							// handlers must cast sender to string to read the rating.
							if (Clicked != null)
								Clicked(xVal, new System.EventArgs());
							// Cleared only after the Clicked handlers return, so a selection made
							// from inside a handler has no effect.
							_ButtonPressed = false;
						}
					}

				);
			
			if (_Values != null)
			{
                // Old columns are removed only here, when a list exists; with null Values the
                // children are cleared but earlier column definitions remain.
                _Ratings.ColumnDefinitions.Clear();

                foreach (string xVal in _Values)
				{
					RxImageButton xBtn = new RxImageButton 
					{ 
				        Source = RxImageSource.FromFile(ImageNormal), 
				        HorizontalOptions = LayoutOptions.Center, 
				        VerticalOptions = LayoutOptions.Center,
						WidthRequest = ImageSize, 
						HeightRequest = ImageSize,
						Command = _BtnCommand,
						CommandParameter = xVal
					};
                    if (_Buttons != null)
                        _Buttons[xVal] = xBtn;

					// A new column of absolute width ImageSize is added for each value, and the
					// button goes into the last column of row 0; the third value, for example,
					// lands in column 2.
					_Ratings.ColumnDefinitions.Add(new ColumnDefinition(){ Width = new GridLength(ImageSize, GridUnitType.Absolute)});
					_Ratings.Children.Add(xBtn, _Ratings.ColumnDefinitions.Count - 1, 0);
				}

				// Same width as set before the rebuild: one ImageSize per value.
				_Ratings.WidthRequest = _Values.Count * ImageSize;
			}
		}
	}
}
