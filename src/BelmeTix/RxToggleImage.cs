/*
 * A tappable tile made of an Image and a caption Label, with a selected or normal look. Select and
 * UnSelect change the image source and apply the matching text and background colors. IsSelected
 * reads the state back by comparing the current source with SelectedImage. ImageOrientation
 * rebuilds a StackLayout to place the image relative to the caption. A tap plays a short fade and
 * then runs Command, but it does not change the selection itself.
 */
using System;
using Xamarin.Forms;
using XLabs.Enums;

namespace BelmeTix
{
	public class RxToggleImage : ContentView
	{
		/// <summary>
		/// The state is derived from the image rather than stored. If NormalImage and SelectedImage
		/// hold the same object, this reports true in both states. If SelectedImage is replaced
		/// after Select, it reports false without UnSelect being called.
		/// </summary>
		public bool IsSelected{
			get { return mImage == null ? false : mImage.Source == SelectedImage; } 
			set {
				if (value)
					Select ();
				else 
					UnSelect ();
			}
		}
		/// <summary>
		/// Changing either source does not update the displayed image until Select or UnSelect is
		/// called.
		/// </summary>
		public ImageSource NormalImage{ get; set; }
		public ImageSource SelectedImage{ get; set; }

		/// <summary>
		/// Executed with CommandParameter only after the tap animation finishes. CommandParameter
		/// is a plain public field.
		/// </summary>
		public Command Command{ get; set; }
		public object CommandParameter;
		public double ImageWidthRequest
		{
			get {
				if (mImage == null)
					return -1;
				return mImage.WidthRequest;
			}
			set {
				if (mImage != null)
					mImage.WidthRequest = value;
			}
		}

		public double ImageHeightRequest
		{
			get {
				if (mImage == null)
					return -1;
				return mImage.HeightRequest;
			}
			set {
				if (mImage != null)
					mImage.HeightRequest = value;
			}
		}

		LayoutOptions ImageHorizontalOptions
		{
			get {
				if(mImage == null)
					return LayoutOptions.Fill;
				return mImage.HorizontalOptions;
			}
			set {
				if(mImage != null)
					mImage.HorizontalOptions = value;
			}
		}

		LayoutOptions ImageVerticalOptions
		{
			get {
				if(mImage == null)
					return LayoutOptions.Fill;
				return mImage.VerticalOptions;
			}
			set {
				if(mImage != null)
					mImage.VerticalOptions = value;
			}
		}

		public double TextWidthRequest
		{
			get {
				if (mLabel == null)
					return -1;
				return mLabel.WidthRequest;
			}
			set {
				if (mLabel != null)
					mLabel.WidthRequest = value;
			}
		}

		public double TextHeightRequest
		{
			get {
				if (mLabel == null)
					return -1;
				return mLabel.HeightRequest;
			}
			set {
				if (mLabel != null)
					mLabel.HeightRequest = value;
			}
		}

		LayoutOptions TextHorizontalOptions
		{
			get {
				if(mLabel == null)
					return LayoutOptions.Fill;
				return mLabel.HorizontalOptions;
			}
			set {
				if(mLabel != null)
					mLabel.HorizontalOptions = value;
			}
		}

		LayoutOptions TextVerticalOptions
		{
			get {
				if(mLabel == null)
					return LayoutOptions.Fill;
				return mLabel.VerticalOptions;
			}
			set {
				if(mLabel != null)
					mLabel.VerticalOptions = value;
			}
		}

		public LineBreakMode LineBreakMode
		{
			get {
				if (mLabel == null)
					return LineBreakMode.NoWrap;
				return mLabel.LineBreakMode;
			}
			set {
				if (mLabel != null)
					mLabel.LineBreakMode = value;
			}
		}

		/// <summary>
		/// These colors take effect only when Select or UnSelect runs. The constructor sets the
		/// first three to Transparent but leaves NormalTextColor at default(Color).
		/// </summary>
		public Color SelectedBackgroundColor{ get; set; }
		public Color SelectedTextColor{ get; set; }
		public Color NormalBackgroundColor{ get; set; }
		public Color NormalTextColor{ get; set; }

		/// <summary>
		/// If SelectedImage is null, NormalImage is shown instead. Then IsSelected compares that
		/// image with null and returns false even right after Select.
		/// </summary>
		public void Select(){
			if (mImage != null)
				mImage.Source = (SelectedImage != null ? SelectedImage : NormalImage);
			// TextColor colors the caption, while BackgroundColor belongs to this ContentView as a
			// whole, not to mImage.
			TextColor = SelectedTextColor;
			BackgroundColor = SelectedBackgroundColor;
		}

		/// <summary>
		/// Mirrors Select, falling back to SelectedImage when NormalImage is null.
		/// </summary>
		public void UnSelect(){
			if (mImage != null)
				mImage.Source = (NormalImage != null ? NormalImage : SelectedImage);
			TextColor = NormalTextColor;
			BackgroundColor = NormalBackgroundColor;
		}

		/// <summary>
		/// ImageOnBottom stacks the label above the image and ImageOnTop stacks the image above the
		/// label. ImageToLeft puts the image before the label in a horizontal row, and ImageToRight
		/// puts the label first. Across the stack axis both children are centred in every case. A
		/// value matching no case leaves the layout unchanged but is still stored.
		/// </summary>
		public ImageOrientation ImageOrientation {
			get { return mOrientation; }
			set {
				switch (value) {
					case ImageOrientation.ImageOnBottom: {
							if (mLabel != null)
							{
								mLabel.VerticalOptions = LayoutOptions.Start;
								mLabel.HorizontalOptions = LayoutOptions.Center;
							}
							if (mImage != null)
							{
								mImage.VerticalOptions = LayoutOptions.End;
								mImage.HorizontalOptions = LayoutOptions.Center;
							}
							// A new stack replaces Content on every set, so the same children are
							// moved into a new container each time.
							var _StackLayout = new StackLayout();
							_StackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
							_StackLayout.VerticalOptions = LayoutOptions.FillAndExpand;
							_StackLayout.Orientation = StackOrientation.Vertical;
							_StackLayout.Children.Add(mLabel);
							_StackLayout.Children.Add(mImage);
							Content = _StackLayout;
						}break;
					case ImageOrientation.ImageOnTop: {
							if (mLabel != null)
							{
								mLabel.VerticalOptions = LayoutOptions.End;
								mLabel.HorizontalOptions = LayoutOptions.Center;
							}
							if (mImage != null)
							{
								mImage.VerticalOptions = LayoutOptions.Start;
								mImage.HorizontalOptions = LayoutOptions.Center;
							}
							var _StackLayout = new StackLayout();
							_StackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
							_StackLayout.VerticalOptions = LayoutOptions.FillAndExpand;
							_StackLayout.Orientation = StackOrientation.Vertical;
							_StackLayout.Children.Add(mImage);
							_StackLayout.Children.Add(mLabel);
							Content = _StackLayout;
						}break;
					case ImageOrientation.ImageToLeft: {
							if (mLabel != null)
							{
								mLabel.VerticalOptions = LayoutOptions.Center;
								mLabel.HorizontalOptions = LayoutOptions.End;
							}
							if (mImage != null)
							{
								mImage.VerticalOptions = LayoutOptions.Center;
								mImage.HorizontalOptions = LayoutOptions.Start;
							}
							var _StackLayout = new StackLayout();
							_StackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
							_StackLayout.VerticalOptions = LayoutOptions.FillAndExpand;
							_StackLayout.Orientation = StackOrientation.Horizontal;
							_StackLayout.Children.Add(mImage);
							_StackLayout.Children.Add(mLabel);
							Content = _StackLayout;
						}break;
					case ImageOrientation.ImageToRight: {
							if (mLabel != null)
							{
								mLabel.VerticalOptions = LayoutOptions.Center;
								mLabel.HorizontalOptions = LayoutOptions.Start;
							}
							if (mImage != null)
							{
								mImage.VerticalOptions = LayoutOptions.Center;
								mImage.HorizontalOptions = LayoutOptions.End;
							}
							var _StackLayout = new StackLayout();
							_StackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
							_StackLayout.VerticalOptions = LayoutOptions.FillAndExpand;
							_StackLayout.Orientation = StackOrientation.Horizontal;
							_StackLayout.Children.Add(mLabel);
							_StackLayout.Children.Add(mImage);
							Content = _StackLayout;
						}break;
				}
				mOrientation = value;
			}
		}

		public string FontFamily
		{
			get {
				if (mLabel == null)
					return "";
				return mLabel.FontFamily;
			}
			set {
				if (mLabel != null)
					mLabel.FontFamily = value;
			}
		}

		public double FontSize
		{
			get {
				if (mLabel == null)
					return 0;
				return mLabel.FontSize;
			}
			set {
				if (mLabel != null)
					mLabel.FontSize = value;
			}
		}

		public FontAttributes FontAttributes
		{
			get {
				if (mLabel == null)
					return FontAttributes.None;
				return mLabel.FontAttributes;
			}
			set {
				if (mLabel != null)
					mLabel.FontAttributes = value;
			}
		}

		public string Text
		{
			get {
				if(mLabel == null)
					return "";
				return mLabel.Text;
			}
			set {
				if (mLabel != null)
					mLabel.Text = value;
			}
		}

		public Color TextColor
		{
			get {
				if(mLabel == null)
					return Color.Transparent;
				return mLabel.TextColor;
			}
			set {
				if (mLabel != null)
					mLabel.TextColor = value;
			}
		}

		public TextAlignment HorizontalTextAlignment
		{
			get {
				if (mLabel == null)
					return TextAlignment.Start;
				return mLabel.HorizontalTextAlignment;
			}
			set {
				if (mLabel != null)
					mLabel.HorizontalTextAlignment = value;
			}
		}

		public TextAlignment VerticalTextAlignment
		{
			get {
				if (mLabel == null)
					return TextAlignment.Start;
				return mLabel.VerticalTextAlignment;
			}
			set {
				if (mLabel != null)
					mLabel.VerticalTextAlignment = value;
			}
		}

		/// <summary>
		/// This initializer only records the value. The layout is not built until the constructor
		/// assigns ImageOrientation.
		/// </summary>
		ImageOrientation mOrientation = ImageOrientation.ImageOnTop;
		Label mLabel;
		Image mImage;

		/// <summary>
		/// The order matters here. The label, colors and image sources are set up before mImage,
		/// because mImage copies NormalImage and NormalBackgroundColor when it is created. mImage
		/// must exist before ImageOrientation is assigned, because the setter adds it to the stack.
		/// </summary>
		public RxToggleImage(){
			mLabel = new Label(){
				Text = "", 
				FontFamily = RxFonts.FontnameThin, 
				FontSize = RxFonts.FontsizeM, 
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				LineBreakMode = LineBreakMode.WordWrap
			};
			// This chained assignment sets three colors to Transparent. NormalTextColor is not
			// included.
			SelectedBackgroundColor = SelectedTextColor = NormalBackgroundColor = Color.Transparent;
			NormalImage = RxImageSource.FromFile("white.png");
			SelectedImage = RxImageSource.FromFile("white.png");
			// The image background is copied once here, from NormalBackgroundColor as it stood at
			// construction. Later changes to that property do not reach the image.
			mImage = new Image() {
				BackgroundColor = NormalBackgroundColor,
				WidthRequest = ModelSettings.ScaleUniform(60),
				HeightRequest = ModelSettings.ScaleUniform(60),
				Source = NormalImage,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start
			};
			ImageOrientation = ImageOrientation.ImageOnTop;
			// The view fades to half opacity over 50 ms and back to full over 50 ms. Only after
			// both awaits does it run Command, which is read at tap time, so the command can be
			// assigned after construction.
			GestureRecognizers.Add (new TapGestureRecognizer {
				Command = new Command(async delegate (object obj) {
					await this.FadeTo(0.5, 50, Easing.CubicInOut);
					await this.FadeTo(1, 50, Easing.CubicIn);
					if(Command != null)
						Command.Execute(CommandParameter);
				})
			});
		}
	}
}
