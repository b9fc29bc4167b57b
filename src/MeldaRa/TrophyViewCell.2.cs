/*
 * Supplies the pieces of the grouped trophy list. TrophyViewModel wraps one Trophy per row,
 * TrophyGroup is a list of those rows tied to a Category, and TrophyHeaderCell draws a group's
 * header from that category's key and color.
 */
using System;
using Xamarin.Forms;
using BelmeTix;

namespace MeldaRa
{
	public class TrophyViewModel : System.ComponentModel.INotifyPropertyChanged
	{
		public event System.ComponentModel.PropertyChangedEventHandler 
			PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			var changed = PropertyChanged;
			if (changed != null)
			{
				changed(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// The setter does not call OnPropertyChanged, so bound cells do not see a replaced Trophy.
		/// </summary>
		public Trophy Trophy{get; set;}

		public TrophyViewModel(Trophy pTrophy)
		{
			Trophy = pTrophy;
		}
	}

	/// <summary>
	/// Deriving from List lets the ListView use each group both as a header's binding context and
	/// as the source of its rows.
	/// </summary>
	public class TrophyGroup : System.Collections.Generic.List<TrophyViewModel>
	{
		public Category Category;
		public TrophyGroup(Category pCategory): base()
		{
			Category = pCategory;
		}

        public Color Color{get; private set;}
        public Color TextColor { get; private set; }
        public string FontFamily { get; private set; }
        public double FontSize{get; private set;}
	}

	//TrophyGroup cell
	public class TrophyHeaderCell : ViewCell
	{
		RxLabel _Title;

		public TrophyHeaderCell()
		{
			_Title = new RxLabel 
			{ 
				FontFamily = RxFonts.FontnameThick, 
				FontSize = RxFonts.FontsizeMPlus,
				TextColor = Color.White,
				HeightRequest = RxFonts.LabelSizeL,
				VerticalOptions = LayoutOptions.Fill,
				HorizontalOptions = LayoutOptions.Fill,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			View = _Title;
		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();
			// Header cells are bound to the TrophyGroup itself; any other binding context is
			// ignored.
			var group = BindingContext as TrophyGroup;
			if (group != null)
			{
				// A key containing "app" gets the achievements welcome title. Any other key drops
				// "ct_" to build the string id, so "ct_mental" looks up
				// "dashboard.buffcategory.mental". A group without a Category shows the literal
				// text.
				_Title.Text = group.Category != null ? 
					(group.Category.Key.Contains("app") ? 
						BelmeTix.Strings.Get("dashboard.welcome.achievements") :
						BelmeTix.Strings.Get("dashboard.buffcategory." + group.Category.Key.Replace("ct_", "")))
					: "Categorie";
                BelmeTix.Strings.ConvertToFormatText(_Title);
                _Title.FontFamily = BelmeTix.RxFonts.FontnameThick;
				_Title.FontSize = BelmeTix.RxFonts.FontsizeL;
                _Title.BackgroundColor = group.Category != null ?  group.Category.Color : Color.Black;
                _Title.TextColor = Color.White;
                // Overrides the size set above: the Large scale keeps FontsizeL, and every other
                // scale uses FontsizeMPlus.
                switch (BelmeTix.RxFonts.FontScale)
                {
                    case BelmeTix.RxFonts.TScaleSize.Large:
                        _Title.FontSize = BelmeTix.RxFonts.FontsizeL;
                        break;
                    case BelmeTix.RxFonts.TScaleSize.Default:
                    default:
                        _Title.FontSize = BelmeTix.RxFonts.FontsizeMPlus;
                        break;
                }
			}
		}

	}
}
