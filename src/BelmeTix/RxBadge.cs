/*
 * Shows a count badge: an image and a centred label share the single cell of a one-by-one grid,
 * with the label drawn above the image. Count stores the full number but puts at most 99 on the
 * label. The other properties forward font, colour and alignment settings to the label, or the
 * source to the image.
 */
using System;
using System.Linq;
using Xamarin.Forms;


namespace BelmeTix
{
    public class RxBadge : Grid
    {
        /// <summary>
        /// Public, so callers can restyle or replace it. Each label property below checks it for
        /// null and falls back to a fixed default (empty text, zero size, transparent colour)
        /// instead of throwing.
        /// </summary>
        public RxLabel mLabel;
        public Image mImage;

        #region Public Properties

        public LineBreakMode LineBreakMode
        {
            get 
            {
                return mLabel == null ? LineBreakMode.NoWrap : mLabel.LineBreakMode;
            }
            set 
            {
                if( mLabel != null )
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
                if( mLabel != null )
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
                if( mLabel != null )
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
                if( mLabel != null )
                {
                    mLabel.FontAttributes = value;
                }
            }
        }

        /// <summary>
        /// Read-only here because the label text is driven through Count, so it shows "-" from the
        /// constructor until Count is first set.
        /// </summary>
        public string Text
        {
            get
            {
                return mLabel == null ? "" : mLabel.Text;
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
                if( mLabel != null )
                {
                    mLabel.TextColor = value;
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
                if( mLabel != null )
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
                if( mLabel != null )
                {
                    mLabel.VerticalTextAlignment = value;
                }
            }
        }

		int mCount;
		/// <summary>
		/// The getter returns the stored value unclamped, while the label text is capped: setting
		/// 150 keeps 150 in mCount but shows "99", and setting 7 shows "7". Values below 99 pass
		/// through unchanged, negatives included, so -3 shows "-3".
		/// </summary>
		public int Count
		{
			get
			{
				return mCount;
			}
			set
			{
				mCount = value;

                if( mLabel != null )
                {
                    mLabel.Text = Math.Min(99, value).ToString();
                }
			}
		}

       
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
					mImage.Source = value;
				}
			}
		}

        #endregion

        /// <summary>
        /// Star sizing of 1 gives the only row and column all available space, so both children get
        /// the whole badge and centre themselves within it.
        /// </summary>
        public RxBadge()
        {
            mLabel = new RxLabel()
            {
                Text = "-",

                FontFamily = RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeM,

                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,

                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

			mImage = new Image
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
			};
            
			RowDefinitions = new RowDefinitionCollection { new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) } };
			ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } };

			// Order matters: children added later are drawn over earlier ones in the same cell, so
			// adding the label second keeps the number visible over the image.
			Children.Add(mImage, 0, 0);
            Children.Add(mLabel, 0, 0);
        }
    }
}
