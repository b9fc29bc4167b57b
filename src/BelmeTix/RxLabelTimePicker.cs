/*
 * Pairs a caption Label with an RxTimePicker as one Xamarin.Forms view, wrapping the picker in a
 * padded white ContentView and stacking the two in the order chosen by the Orientation setter.
 * Most properties pass straight through to the label or the picker, and return a fixed fallback
 * when that child is null. Setting either font size also recomputes the picker's height from a
 * measured text height. The constructor builds both children before it sets Orientation, because
 * that setter places them into a new layout. A change to the picker's Time is passed on through
 * OnTimeChanged.
 */
using System;

using Xamarin.Forms;

namespace BelmeTix
{
	public class RxLabelTimePicker : ContentView
	{
		Label mLabel;
		RxTimePicker mTimePicker;
		/// <summary>
		/// Holds the last value given to Orientation, and is stored even when no case of the switch
		/// matches.
		/// </summary>
		XLabs.Enums.ImageOrientation mOrientation;

		public XLabs.Enums.ImageOrientation Orientation
		{
			get { return mOrientation; }
			set
			{ 
				// Each case sets both children to FillAndExpand and replaces Content with a new
				// StackLayout, so setting Orientation again moves the same two controls into a
				// fresh layout.
				switch (value)
				{ 
					// In each case the enum name gives the picker's position: here the label comes
					// first and the picker sits to its right.
					case XLabs.Enums.ImageOrientation.ImageToRight:
						{
							if (mLabel != null)
							{
								mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
								mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
							}

							if (mTimePicker != null)
							{
								mTimePicker.VerticalOptions = LayoutOptions.FillAndExpand;
								mTimePicker.HorizontalOptions = LayoutOptions.FillAndExpand;
							}

							// The picker is wrapped in a new white ContentView with
							// Preferences._Padding left and right and Preferences._PaddingSmall
							// top and bottom.
							StackLayout LaySwitch = new StackLayout()
							{ 
								HorizontalOptions = LayoutOptions.FillAndExpand, 
								VerticalOptions = LayoutOptions.FillAndExpand,
								Orientation = StackOrientation.Horizontal,
								Children =
								{ 
									mLabel,
									new ContentView() { Padding = new Thickness(Preferences._Padding,Preferences._PaddingSmall), BackgroundColor = Color.White, Content = mTimePicker } 
								}
							};
							this.Content = LaySwitch;
						}
						break;
					// This case puts the picker to the left of the label.
					case XLabs.Enums.ImageOrientation.ImageToLeft:
						{
							if (mLabel != null)
							{
								mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
								mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
							}

							if (mTimePicker != null)
							{
								mTimePicker.VerticalOptions = LayoutOptions.FillAndExpand;
								mTimePicker.HorizontalOptions = LayoutOptions.FillAndExpand;
							}

							StackLayout LaySwitch = new StackLayout()
							{ 
								HorizontalOptions = LayoutOptions.FillAndExpand, 
								VerticalOptions = LayoutOptions.FillAndExpand,
								Orientation = StackOrientation.Horizontal,
								Children =
								{ 
									new ContentView() { Padding = new Thickness(Preferences._Padding,Preferences._PaddingSmall), BackgroundColor = Color.White, Content = mTimePicker },
									mLabel
								}
							};
							this.Content = LaySwitch;
						}
						break;
					// This case stacks the picker above the label.
					case XLabs.Enums.ImageOrientation.ImageOnTop:
						{
							if (mLabel != null)
							{
								mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
								mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
							}

							if (mTimePicker != null)
							{
								mTimePicker.VerticalOptions = LayoutOptions.FillAndExpand;
								mTimePicker.HorizontalOptions = LayoutOptions.FillAndExpand;
							}

							StackLayout LaySwitch = new StackLayout()
							{ 
								HorizontalOptions = LayoutOptions.FillAndExpand, 
								VerticalOptions = LayoutOptions.FillAndExpand,
								Orientation = StackOrientation.Vertical,
								Children =
								{ 
									new ContentView() { Padding = new Thickness(Preferences._Padding,Preferences._PaddingSmall), BackgroundColor = Color.White, Content = mTimePicker },
									mLabel
								}
							};
							this.Content = LaySwitch;
						}
						break;
					// This case stacks the label above the picker.
					case XLabs.Enums.ImageOrientation.ImageOnBottom:
						{
							if (mLabel != null)
							{
								mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
								mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
							}

							if (mTimePicker != null)
							{
								mTimePicker.VerticalOptions = LayoutOptions.FillAndExpand;
								mTimePicker.HorizontalOptions = LayoutOptions.FillAndExpand;
							}

							StackLayout LaySwitch = new StackLayout()
							{ 
								HorizontalOptions = LayoutOptions.FillAndExpand, 
								VerticalOptions = LayoutOptions.FillAndExpand,
								Orientation = StackOrientation.Vertical,
								Children =
								{ 
									mLabel,
									new ContentView() { Padding = new Thickness(Preferences._Padding,Preferences._PaddingSmall), BackgroundColor = Color.White, Content = mTimePicker }
								}
							};
							this.Content = LaySwitch;
						}
						break;
				}

				mOrientation = value; 
			}
		}
		public double TextWidthRequest
		{
			// Returns -1 when no label exists.
			get { return mLabel == null ? -1 : mLabel.WidthRequest; }
			set { if (mLabel != null) { mLabel.WidthRequest = value; } }
		}
		public double TextHeightRequest
		{
			get { return mLabel == null ? -1 : mLabel.HeightRequest; }
			// Applies the height to both the label and the picker so the two line up. A later
			// FontSize or PickerFontSize set overwrites the picker's height again.
			set 
			{
				if (mLabel != null)
				{
					mLabel.HeightRequest = value; 
				}

				if (mTimePicker != null)
				{
					mTimePicker.HeightRequest = value;
				}
			}
		}
		/// <summary>
		/// Private, so callers cannot reach it, and any Orientation set resets the label to
		/// FillAndExpand.
		/// </summary>
		LayoutOptions TextHorizontalOptions
		{
			get { return mLabel == null ? LayoutOptions.Fill : mLabel.HorizontalOptions; }
			set { if (mLabel != null) { mLabel.HorizontalOptions = value; } }
		}
		LayoutOptions TextVerticalOptions
		{
			get { return mLabel == null ? LayoutOptions.Fill : mLabel.VerticalOptions; }
			set { if (mLabel != null) { mLabel.VerticalOptions = value; } }
		}
		public LineBreakMode LineBreakMode
		{
			get { return mLabel == null ? LineBreakMode.NoWrap : mLabel.LineBreakMode; }
			set { if (mLabel != null) { mLabel.LineBreakMode = value; } }
		}
		public string FontFamily
		{
			get { return mLabel == null ? "" : mLabel.FontFamily; }
			set {
				if (mLabel != null) { 
					mLabel.FontFamily = value; 
				} 
			}
		}
		public double FontSize
		{
			get { return mLabel == null ? 0 : mLabel.FontSize; }
			// Changes the label's font size and also resizes the picker, using the label's font
			// family for the measurement.
			set { 
				if (mLabel != null) {
					mLabel.FontSize = value;
				}

				// Pickerのサイズはフォントサイズから自動調整
				if (mTimePicker != null)
				{ 
					ITextMeter tm = DependencyService.Get<ITextMeter>();
					// With an ITextMeter service, the height is the measured height of "qwerty" at
					// this size plus ScaleUniform(16). Without one it is size + 24 on iOS (20
					// gives 44), and size * 1.75 elsewhere (20 gives 35).
					mTimePicker.HeightRequest = (tm != null ? tm.MeasureTextSize("qwerty", 1024, value, mLabel.FontFamily).Height + ModelSettings.ScaleUniform(16) : ModelSettings.IOS ? (value + 24) : (value * 1.75));
				}
			}
		}
		public FontAttributes FontAttributes
		{
			get { return mLabel == null ? FontAttributes.None : mLabel.FontAttributes; }
			set { if (mLabel != null) { mLabel.FontAttributes = value; } } 
		}
		public string Text
		{
			get { return mLabel == null ? "" : mLabel.Text; }
			set { if (mLabel != null) { mLabel.Text = value; } }
		}
		public Color TextColor
		{
			get { return mLabel == null ? Color.Transparent : mLabel.TextColor; }
			set { if (mLabel != null) { mLabel.TextColor = value; } }
		}
		public TextAlignment HorizontalTextAlignment
		{
			get { return mLabel == null ? TextAlignment.Start : mLabel.HorizontalTextAlignment; }
			set { if (mLabel != null) { mLabel.HorizontalTextAlignment = value; } }
		}
		public TextAlignment VerticalTextAlignment
		{
			get { return mLabel == null ? TextAlignment.Start : mLabel.VerticalTextAlignment; }
			set { if (mLabel != null) { mLabel.VerticalTextAlignment = value; } }
		}
		public double ValueWidthRequest
		{
			get { return mTimePicker == null ? -1 : mTimePicker.WidthRequest; }
			set { if (mTimePicker != null) { mTimePicker.WidthRequest = value; } }
		}
		public double ValueHeightRequest
		{
			get { return mTimePicker == null ? -1 : mTimePicker.HeightRequest; }
			set { if (mTimePicker != null) { mTimePicker.HeightRequest = value; } }
		}
		public string PickerFontFamily
		{
			get { return mTimePicker == null ? "" : mTimePicker.FontFamily; }
			set { if (mTimePicker != null) { mTimePicker.FontFamily = value; } }
		}
		public double PickerFontSize
		{
			get { return mTimePicker == null ? 0 : mTimePicker.FontSize; }
			set
			{
				// The size goes to the picker first, and then the same height formula runs with
				// the picker's own font family.
				if (mTimePicker != null) { mTimePicker.FontSize = value; }
				// Pickerのサイズはフォントサイズから自動調整
				if (mTimePicker != null)
				{ 
					ITextMeter tm = DependencyService.Get<ITextMeter>();
					mTimePicker.HeightRequest = (tm != null ? tm.MeasureTextSize("qwerty", 1024, value, mTimePicker.FontFamily).Height + ModelSettings.ScaleUniform(16) : ModelSettings.IOS ? (value + 24) : (value * 1.75));
				}
			}
		}
		public TimeSpan Time
		{
			// Returns TimeSpan.MinValue when no picker exists, which a caller can tell apart from
			// any time of day.
			get { return mTimePicker == null ? TimeSpan.MinValue : mTimePicker.Time; }
			set { if (mTimePicker != null) { mTimePicker.Time = value; } }
		}
		/// <summary>
		/// Gives direct access to the inner picker for settings that no property here passes on.
		/// </summary>
		public RxTimePicker Picker { get { return mTimePicker; } }

		/// <summary>
		/// A public delegate field that is called with the picker's new Time. When it is null,
		/// changes are not passed on.
		/// </summary>
		public RxTimeChangedHandler OnTimeChanged;
		public RxLabelTimePicker()
		{ 
			// Starts with the caption "item", the thin font at size M, and centred vertically.
			mLabel = new Label
			{
				Text = "item" ,
				FontFamily = RxFonts.FontnameThin,
				FontSize = RxFonts.FontsizeM,
				VerticalTextAlignment = TextAlignment.Center
			};

			mTimePicker = new RxTimePicker
			{		
				BackgroundColor = Color.White
			};
			// Only a change of the picker's Time raises OnTimeChanged.
			mTimePicker.PropertyChanged += (sender, e) =>
			{ 
				// 値変化を親に通知する
				if (OnTimeChanged != null && e.PropertyName == TimePicker.TimeProperty.PropertyName) { OnTimeChanged(mTimePicker.Time); }
			};

			// Set last, because the setter places both children into a layout. The default places
			// the label above the picker.
			Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom;
		}
		protected override void OnPropertyChanged(string propertyName)
		{
			// Adds nothing beyond the base behaviour.
			base.OnPropertyChanged(propertyName);
		}
	}
}
