/*
 * Turns profile entries into list cells that show a question with single-choice toggles or
 * multi-choice check boxes, and writes the user's choice back to the bound item. ProfileViewModel
 * finds its Profiles definition by key. When a model is bound, ProfileViewCell rebuilds its whole
 * View from the definition's Type and stores itself on the item as Cell. A "key" choice then calls
 * the model's ShowSubKey. That method walks the shared parent list to show or hide another item's
 * row through that item's stored cell. Choice changes go only into the item's Value property,
 * which raises no change notification.
 */
namespace MeldaRa
 {
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Linq;
   using Xamarin.Forms;
   using BelmeTix;
   
   /// <summary>
   /// A list cell whose View is rebuilt on every binding change. The label _Name is created once
   /// and placed into each new grid, while _ToggleCache holds the toggles of the current layout,
   /// keyed by choice string.
   /// </summary>
   public class ProfileViewCell : ViewCell
   {
     private Grid _Layout       = null;
     /// <summary>
     /// The bound model, refreshed in OnBindingContextChanged. Both toggle commands read it at
     /// click time, so a click after rebinding writes to the newly bound item.
     /// </summary>
     private ProfileViewModel _Item = null;
     private Label _Name        = null;
     

     /// <summary>
     /// Maps each raw choice string to its toggle. It is cleared and refilled by each
     /// multiple-choice or set build, and the toggle commands walk it to select, unselect or
     /// collect the chosen keys.
     /// </summary>
     private Dictionary<string, RxToggleImage> _ToggleCache = new Dictionary<string, RxToggleImage>();

     private double     _NameHeight  = RxFonts.LabelSizeM*3;
     private DateTime   _LastChanged = DateTime.MinValue;
     
     //*** ViewCell *******************************************************************
     public ProfileViewCell()
     {
       // The single question label shared by every layout this cell builds. Later builds change
       // its text and vertical options rather than creating a new label.
       _Name       = new Label(){ Text = "", TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = RxFonts.FontnameThick, FontSize = RxFonts.FontsizeMPlus, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.End, LineBreakMode = LineBreakMode.WordWrap, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.StartAndExpand };
       // Gives the cell a View before any binding context arrives. The placeholder text is
       // overwritten on the first bind.
       CreatedefaultItem("Test");
     }

     //*** ViewCell *******************************************************************
     protected override void OnAppearing()
     {
       base.OnAppearing();
     }
     
     //*** ViewCell *******************************************************************
     protected override void OnDisappearing ()
     {
      base.OnDisappearing ();
     }
     
     //*** ViewCell *******************************************************************
     protected override void OnBindingContextChanged()
     {
       base.OnBindingContextChanged();
       // A context that is not a ProfileViewModel gives null here and falls through to the
       // InvalidData text below.
       _Item = BindingContext as ProfileViewModel;
       if(_Item != null && _Item.Profiles != null)
       {
         // Stores this cell on the item so ShowSubKey on another item can reach this row's View
         // later.
         _Item.Cell = this;
         // An empty or null Type means a single-choice question over value1 to value8.
         // DefaultValue is appended last as one more option.
         if(string.IsNullOrEmpty(_Item.Profiles.Type))
         {
           // The stored value picks which toggle starts selected; the comparison is
           // case-insensitive.
           string          lStartValue = _Item.Value;
           List<string>    lChoices    = new List<string>();

           if(string.IsNullOrEmpty(_Item.Profiles.value1) == false)
           {
             lChoices.Add(_Item.Profiles.value1);
           }
           if(string.IsNullOrEmpty(_Item.Profiles.value2) == false)
           {
             lChoices.Add(_Item.Profiles.value2);
           }
           if(string.IsNullOrEmpty(_Item.Profiles.value3) == false)
           {
             lChoices.Add(_Item.Profiles.value3);
           }
           if(string.IsNullOrEmpty(_Item.Profiles.value4) == false)
           {
             lChoices.Add(_Item.Profiles.value4);
           }
           if(string.IsNullOrEmpty(_Item.Profiles.value5) == false)
           {
             lChoices.Add(_Item.Profiles.value5);
           }
           if(string.IsNullOrEmpty(_Item.Profiles.value6) == false)
           {
             lChoices.Add(_Item.Profiles.value6);
           }
           if(string.IsNullOrEmpty(_Item.Profiles.value7) == false)
           {
             lChoices.Add(_Item.Profiles.value7);
           }
           if(string.IsNullOrEmpty(_Item.Profiles.value8) == false)
           {
             lChoices.Add(_Item.Profiles.value8);
           }
           if(string.IsNullOrEmpty(_Item.Profiles.DefaultValue) == false)
           {
             lChoices.Add(_Item.Profiles.DefaultValue);
           }
           CreateMultipleChoiceItem(_Item.Profiles.Question, lChoices, lStartValue);
         }
         else if(string.Compare("set", _Item.Profiles.Type) == 0)
         {
           string          lStartValue = _Item.Value;
           List<string>    lChoices    = new List<string>();

           if(string.IsNullOrEmpty(_Item.Profiles.value1) == false)
           {
             lChoices.Add(_Item.Profiles.value1);
           }
           if(string.IsNullOrEmpty(_Item.Profiles.value2) == false)
           {
             lChoices.Add(_Item.Profiles.value2);
           }
           if(string.IsNullOrEmpty(_Item.Profiles.value3) == false)
           {
             lChoices.Add(_Item.Profiles.value3);
           }
           if(string.IsNullOrEmpty(_Item.Profiles.value4) == false)
           {
             lChoices.Add(_Item.Profiles.value4);
           }
           if(string.IsNullOrEmpty(_Item.Profiles.value5) == false)
           {
             lChoices.Add(_Item.Profiles.value5);
           }
           if(string.IsNullOrEmpty(_Item.Profiles.value6) == false)
           {
             lChoices.Add(_Item.Profiles.value6);
           }
           if(string.IsNullOrEmpty(_Item.Profiles.value7) == false)
           {
             lChoices.Add(_Item.Profiles.value7);
           }
           if(string.IsNullOrEmpty(_Item.Profiles.value8) == false)
           {
             lChoices.Add(_Item.Profiles.value8);
           }
           // For a set question, DefaultValue is not offered as an option, unlike the other two
           // branches.
           CreateSetItem(_Item.Profiles.Question, lChoices, lStartValue);
         }
         else if(string.Compare("key", _Item.Profiles.Type) == 0)
         {
           string          lStartValue = _Item.Value;
           List<string>    lChoices    = new List<string>();

           if(string.IsNullOrEmpty(_Item.Profiles.DefaultValue) == false)
           {
             lChoices.Add(_Item.Profiles.DefaultValue);
           }
           if(string.IsNullOrEmpty(_Item.Profiles.value1) == false)
           {
             lChoices.Add(_Item.Profiles.value1);
           }
           if(string.IsNullOrEmpty(_Item.Profiles.value2) == false)
           {
             lChoices.Add(_Item.Profiles.value2);
           }
           CreateMultipleChoiceItem(_Item.Profiles.Question, lChoices, lStartValue);
         }
         else
         {
           // Any other Type shows only the key as plain text on the default grid.
           CreatedefaultItem(_Item.Key);
         }
         // If the question lookup produced empty text, the raw key is shown instead so the row is
         // never blank.
         if(string.IsNullOrEmpty(_Name.Text) == true)
         {
           _Name.Text = _Item.Key;
         }
       }
       else
       {
         // Reached when there is no usable model or it has no Profiles definition. Only the label
         // text changes, and the previous View stays in place.
         _Name.Text = Strings.InvalidData;
       }
     }

     //*** ViewCell *******************************************************************
     private void CreatedefaultItem(string pName)
     {
       // Plain one-cell layout showing only the given text. It serves as the placeholder built in
       // the constructor and for unknown Types.
       _Name.Text  = pName;
       // Height is one less than _MobileMomentPhotoHeight. The single star row and column let the
       // label fill the padded area.
       _Layout = new Grid()
                { 
                  BackgroundColor = RxColors.FRIENDS_ACCEPTED, Padding = new Thickness(Preferences._Padding), RowSpacing = 1, ColumnSpacing = 0,
                  HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start,
                  HeightRequest = Preferences._MobileMomentPhotoHeight-1,
                  RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                                   },
                  ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                                      }
                };
       // The background is bound to the BackgroundColor path of the cell's binding context,
       // overriding the fixed colour above when that path resolves.
       _Layout.SetBinding(Grid.BackgroundColorProperty, "BackgroundColor");
       
       // Add labels to the layout.
       _Layout.Children.Add(_Name     , 0, 0);
              
       // Assigning View replaces the previous layout; the old grid and its toggles are dropped.
       View = _Layout;
     }
     
     //*** ViewCell *******************************************************************
     private void CreateMultipleChoiceItem(string pQuestion, List<string> pValue, string pStartValue)
     {
       // Sets the question text before measuring, because GetNameHeight measures the label's
       // current text.
       _Name.Text  = GetQuestion(pQuestion);
       _Name.VerticalOptions = LayoutOptions.End;
       // The header row gets an absolute height equal to the measured question text. A long
       // question then wraps inside its own row instead of pushing into the toggles.
       double lNameHeight = GetNameHeight();

       _Layout = new Grid()
                { 
                  Padding = new Thickness(Preferences._PaddingLarge), RowSpacing = 0, ColumnSpacing = 0,
                  HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start,
                  RowDefinitions = { new RowDefinition { Height = new GridLength(lNameHeight, GridUnitType.Absolute) }
                                   },
                  ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                                      }
                };
       
       // Add labels to the layout.
       _Layout.Children.Add(_Name     , 0, 0);
       
       // Toggles from any earlier build are dropped so the command only walks the choices of this
       // layout.
       _ToggleCache.Clear();
       double    lHeight      = RxFonts.LabelSizeM;
       // Each toggle row is one label height plus padding above and below. For example, a label
       // size of 20 and padding of 5 gives 30.
       double    lItemHeight  = lHeight+Preferences._Padding*2;
       int lRow = 0;

       // Radio behaviour: one shared command selects the toggle whose key matches the clicked
       // parameter and unselects every other one. It then writes the key into the item's Value.
       Command lToggleCommand = new Command((object v) => {
                                                              string lKey = v as string;
                                                              foreach(KeyValuePair<string, RxToggleImage> lPair in _ToggleCache)
                                                              {
                                                                // The match is case-insensitive, the same way the
                                                                // start value is matched during the build.
                                                                if(string.Compare(lKey, lPair.Key, true) == 0)
                                                                {
                                                                  lPair.Value.Select();
                                                                  if(_Item != null)
                                                                  {
                                                                    // A language key also switches the app language at
                                                                    // once; the assignment below stores the key on the
                                                                    // item for every other choice.
                                                                    if(lKey == "en" || lKey == "de" || lKey == "fr" || lKey == "nl" || lKey == "es")
                                                                    {
                                                                      _Item.Value = lKey;
                                                                      App.Instance.Language = lKey;
                                                                      // The language change rebuilds the list, which unbinds this cell.
                                                                      return;
                                                                    }
                                                                    // For non-language choices the raw key, not its
                                                                    // displayed text, is stored as the value.
                                                                    _Item.Value = lKey;
                                                                    // Only key-type questions control a sub-key row. It
                                                                    // is shown when the "ja" choice is picked and hidden
                                                                    // for any other choice.
                                                                    if((_Item.Profiles.Type == "key"))
                                                                    {
                                                                      _Item.ShowSubKey(lKey == "ja");
                                                                    }
                                                                  }
                                                                }
                                                                else
                                                                {
                                                                  lPair.Value.UnSelect();
                                                                }
                                                              }
                                                            } );
       // Choices are added in list order, one star row each below the question row.
       foreach(string lStr in pValue)
       {
         _ToggleCache[lStr] = new RxToggleImage() { NormalImage = RxImageSource.FromFile("ToggleNormal.png"), SelectedImage = RxImageSource.FromFile("ToggleSelect.png"),
                                                    HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center, HeightRequest = lItemHeight, ImageWidthRequest = lHeight, ImageHeightRequest = lHeight,
                                                    ImageOrientation = XLabs.Enums.ImageOrientation.ImageToLeft, Text = GetValueString(lStr), NormalTextColor = RxColors.DESKTOP_TEXT_COLOR,
                                                    BackgroundColor = Color.Transparent, SelectedBackgroundColor = Color.Transparent, SelectedTextColor = RxColors.DESKTOP_TEXT_COLOR,
                                                    FontFamily = RxFonts.FontnameThin, FontSize = RxFonts.FontsizeM, TextHeightRequest = lHeight,
                                                    HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, Command = lToggleCommand
                                                  };
         // The raw choice string becomes the command parameter, so the command can find the
         // toggle's cache entry from the click.
         _ToggleCache[lStr].CommandParameter = lStr;
         // Exactly the choice equal to the start value, ignoring case, starts selected. With no
         // match, every toggle starts unselected.
         if(string.Compare(lStr, pStartValue, true) == 0)
         {
           _ToggleCache[lStr].Select();
         }
         else
         {
           _ToggleCache[lStr].UnSelect();
         }
         
         // Reads the row count before adding, so the first toggle lands in row 1, under the
         // question in row 0.
         lRow = _Layout.RowDefinitions.Count;
         _Layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) } );
         _Layout.Children.Add(_ToggleCache[lStr], 0, lRow);
       }
              
       // The new grid becomes the cell's View only after all rows are filled.
       View = _Layout;
     }

     //*** ViewCell *******************************************************************
     private void CreateSetItem(string pQuestion, List<string> pValue, string pStartValue)
     {
       _Name.Text  = GetQuestion(pQuestion);
       _Name.VerticalOptions = LayoutOptions.End;
       double lNameHeight = GetNameHeight();

       _Layout = new Grid()
                { 
                  Padding = new Thickness(Preferences._PaddingLarge), RowSpacing = 0, ColumnSpacing = 0,
                  HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start,
                  RowDefinitions = { new RowDefinition { Height = new GridLength(lNameHeight, GridUnitType.Absolute) }
                                   },
                  ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                                      }
                };
       
       // Add labels to the layout.
       _Layout.Children.Add(_Name     , 0, 0);
       
       _ToggleCache.Clear();
       double    lHeight      = RxFonts.LabelSizeM;
       double    lItemHeight  = lHeight+Preferences._Padding*2;
       int lRow = 0;

       // Check-box behaviour: the clicked toggle flips, then the value is rebuilt from every
       // selected key. For example, with A and C checked out of A, B and C, the value becomes
       // "A|C".
       Command lToggleCommand = new Command((object v) => {
                                                              string lKey = v as string;
                                                              string lValue = "";
                                                              string lCat   = "";
                                                              // A parameter missing from the cache flips nothing,
                                                              // but the value is still rebuilt from the current
                                                              // selection.
                                                              if(_ToggleCache.ContainsKey(lKey))
                                                              {
                                                                _ToggleCache[lKey].IsSelected = !_ToggleCache[lKey].IsSelected;
                                                              }
                                                              // Keys are joined in the cache's enumeration order,
                                                              // not in the order they were clicked.
                                                              foreach(KeyValuePair<string, RxToggleImage> lPair in _ToggleCache)
                                                              {
                                                                if(lPair.Value.IsSelected == true)
                                                                {
                                                                  // lCat is empty before the first selected key and
                                                                  // "|" after it, so there is no leading separator. No
                                                                  // selection gives an empty string.
                                                                  lValue = lValue+lCat+lPair.Key;
                                                                  lCat = "|";
                                                                }
                                                              }
                                                              if(_Item != null)
                                                              {
                                                                _Item.Value = lValue;
                                                              }
                                                            } );
       // An empty stored value leaves every box unchecked. Otherwise the value is split on "|",
       // the same separator the command writes.
       string[] lValues = String.IsNullOrEmpty(pStartValue) == true ? null : pStartValue.Split('|');
       foreach(string lStr in pValue)
       {
         _ToggleCache[lStr] = new RxToggleImage() { NormalImage = RxImageSource.FromFile("CheckNormal.png"), SelectedImage = RxImageSource.FromFile("CheckSelect.png"),
                                                    HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center, HeightRequest = lItemHeight, ImageWidthRequest = lHeight, ImageHeightRequest = lHeight,
                                                    ImageOrientation = XLabs.Enums.ImageOrientation.ImageToLeft, Text = GetValueString(lStr), NormalTextColor = RxColors.DESKTOP_TEXT_COLOR,
                                                    BackgroundColor = Color.Transparent, SelectedBackgroundColor = Color.Transparent, SelectedTextColor = RxColors.DESKTOP_TEXT_COLOR,
                                                    FontFamily = RxFonts.FontnameThin, FontSize = RxFonts.FontsizeM, TextHeightRequest = lHeight,
                                                    HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, Command = lToggleCommand
                                                  };
         _ToggleCache[lStr].CommandParameter = lStr;
          
         // Each choice is checked if any stored part matches it, trimmed and ignoring case. For
         // example, a stored " a | c" checks A and C.
         bool lFound = false;
         if(lValues != null)
         {
           foreach(string lCheck in lValues)
           {
             if(string.Compare(lStr.Trim(), lCheck.Trim(), true) == 0)
             {
               lFound = true;
               break;
             }
           }
         }
         if(lFound == true)
         {
           _ToggleCache[lStr].Select();
         }
         else
         {
           _ToggleCache[lStr].UnSelect();
         }
         
         lRow = _Layout.RowDefinitions.Count;
         _Layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) } );
         _Layout.Children.Add(_ToggleCache[lStr], 0, lRow);
       }
              
       // Same layout shape as CreateMultipleChoiceItem, but with check-box images and the set
       // command.
       View = _Layout;
     }

     //*** ViewCell *******************************************************************
     private double GetNameHeight()
     {
       // Falls back to one label height when there is no text meter or when it reports zero
       // height.
       double    lHeight  = RxFonts.LabelSizeM;
       if(_Name != null)
       {
          BelmeTix.ITextMeter     lMeter    = DependencyService.Get<BelmeTix.ITextMeter>();
          if(lMeter != null)
          {
            // Measures the label's current text at its own font. The width is the full screen on a
            // phone, otherwise the screen width divided by 2.5; for example, 1000 gives 400.
            Size    lSize = lMeter.MeasureTextSize(_Name.Text, (App.IsPhone == false ? Preferences._ScreenWidth/2.5 : Preferences._ScreenWidth), _Name.FontSize, _Name.FontFamily);
            // A positive measured height gets small padding added so the text's last line is not
            // flush with the toggles.
            lHeight = lSize.Height > 0 ? lSize.Height+Preferences._PaddingSmall : lHeight;
          }
       }
       return lHeight;
     }
     //*** ViewCell *******************************************************************
     private string GetQuestion(string pKey)
     {
       // Four known profile keys map to register question strings. Any other key is used directly
       // as the resource key.
       if(string.Compare("voorkeur_drinker", pKey, true) == 0)
       {
         return Strings.Get("register.alcoholquestion");
       }
       if(string.Compare("voorkeur_roker", pKey, true) == 0)
       {
         return Strings.Get("register.smokerquestion");
       }
       if(string.Compare("voorkeur_age", pKey, true) == 0)
       {
         return Strings.Get("register.agerange");
       }
       if(string.Compare("voorkeur_gender", pKey, true) == 0)
       {
         return Strings.Get("register.genderquestion");
       }
       return Strings.Get(pKey);
     }
     
     //*** ViewCell *******************************************************************
     private string GetValueString(string pKey)
     {
       // Translates a raw choice key into display text by mapping known answer and age-range keys
       // to resource keys. Unknown keys are looked up as they are.
       if(string.Compare("antwoord_later", pKey, true) == 0)
       {
         return Strings.Get("register.option.prefernot");
       }
       if(string.Compare("ja", pKey, true) == 0)
       {
         return Strings.Get("register.option.yes");
       }
       if(string.Compare("nee", pKey, true) == 0)
       {
         return Strings.Get("register.option.no");
       }
       if(string.Compare("man", pKey, true) == 0)
       {
         return Strings.Get("register.option.male");
       }
       if(string.Compare("vrouw", pKey, true) == 0)
       {
         return Strings.Get("register.option.female");
       }
       if(string.Compare("under_18", pKey, true) == 0)
       {
         return Strings.Get("agerange.under18");
       }
       if(string.Compare("over_75", pKey, true) == 0)
       {
         return Strings.Get("agerange.75_and_over");
       }
       if(string.Compare("18-24", pKey, true) == 0)
       {
         return Strings.Get("agerange.18_24");
       }
       if(string.Compare("25-34", pKey, true) == 0)
       {
         return Strings.Get("agerange.25_34");
       }
       if(string.Compare("35-44", pKey, true) == 0)
       {
         return Strings.Get("agerange.35_44");
       }
       if(string.Compare("45-54", pKey, true) == 0)
       {
         return Strings.Get("agerange.45_54");
       }
       if(string.Compare("55-64", pKey, true) == 0)
       {
         return Strings.Get("agerange.55_64");
       }
       if(string.Compare("65-74", pKey, true) == 0)
       {
         return Strings.Get("agerange.65_74");
       }
       // The fallback also covers language keys and any other raw value, which are passed to
       // Strings.Get unchanged.
       return Strings.Get(pKey);
     }
   }

   //*** ProfileViewModel *************************************************************************
   public class ProfileViewModel : INotifyPropertyChanged
   {
     /// <summary>
     /// The list that holds this item and its siblings. ShowSubKey searches it, so items of a
     /// key-type question must be built with it.
     /// </summary>
     private List<ProfileViewModel> _ParentList = null;
     public   event PropertyChangedEventHandler PropertyChanged;
     
     /// <summary>
     /// Raises PropertyChanged for the given name. The handler is copied to a local first so that a
     /// subscriber removed between the null check and the call cannot cause a null invocation. No
     /// property in this class calls it.
     /// </summary>
     protected virtual void OnPropertyChanged(String propertyName)
     {
	     PropertyChangedEventHandler handler = PropertyChanged;
	     if(handler != null)
       {
         handler(this, new PropertyChangedEventArgs(propertyName));
	     }
     }
     //************************************************************************************
     public bool IsNew { get; set; }
     public String Key { get; set; }
     public String Value { get; set; }
     public Profiles Profiles { get; set; }
     /// <summary>
     /// Set by the cell on binding and used by ShowSubKey on a sibling item to reach this item's
     /// row.
     /// </summary>
     public ProfileViewCell Cell { get; set; }

     //*** ProfileViewModel *************************************************************************
     public ProfileViewModel(String pKey, String pValue, List<ProfileViewModel> pList = null, bool pNew = false)
     {
       Key      = pKey;
       Value    = pValue;
       IsNew    = pNew;
       Profiles = null;
       
       // Looks up the definition only for a non-empty key. With an empty key, Profiles stays null
       // and the cell shows InvalidData.
       if(String.IsNullOrEmpty(pKey) == false)
       {
         Profiles = Profiles.Table[pKey];
       }

       _ParentList = pList;
     }

     //*** ProfileViewModel *************************************************************************
     public void OnAssignValue(string pValue)
     {
       // Replaces the stored value without raising PropertyChanged, so a bound cell shows the
       // change only when it is rebuilt.
       Value      = pValue;
     }
     
     //*** ProfileViewModel *************************************************************************
     public void ShowSubKey(bool pBool = true)
     {
       // Only items with a key-type Profiles definition act; for any other item the call does
       // nothing.
       if(Profiles != null && Profiles.Type == "key")
       {
         // Stops at the first item whose Key matches SubKey; its row changes only while a cell
         // is bound to that item, since the cell's View is used directly.
         foreach(ProfileViewModel lItem in _ParentList)
         {
           if(lItem.Key == Profiles.SubKey)
           {
             // The BindingContext check makes sure the stored cell still shows this item. A cell
             // rebound to another item is left alone, and nothing changes until a matching cell
             // exists.
             if(lItem.Cell != null && lItem.Cell.BindingContext == lItem)
               lItem.Cell.View.IsVisible = pBool;
             return;
           }
         }
       }
     }
   }
 }
