/*
 * Downloads a text or binary file over HTTP, can keep a copy in the user's documents folder, and
 * reads a simple XML list from the downloaded text. It also defines thin Xamarin.Forms control
 * subclasses and a composite label-plus-entry view. RxWebFileReader passes results between its
 * methods through public fields. Load fills _MsgStr or _ByteBuffer and sets _ResultIsGood, and
 * ParseRXList only works on _MsgStr after a good text load. RxLabelEntry creates its label and
 * entry in the constructor, and its Orientation setter arranges them; most of its properties
 * forward to one of the two and return a fallback value when it is null.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Xamarin.Forms;
using XLabs;
using XLabs.Forms.Controls;
using XLabs.Enums;
using System.Net.Http;

namespace BelmeTix
{
/// <summary>
/// The cache is keyed only by _FileNameStr and not by URL, so two readers given the same file name
/// read and overwrite the same cached file.
/// </summary>
public class RxWebFileReader
{
	HttpClient _WebClient;
	public bool _AutoCacheFlag;
	/// <summary>
	/// There is no constructor parameter for this flag; it must be set before Load to pick byte
	/// download and byte caching over string download and string caching.
	/// </summary>
	public bool _IsBinaryWebFile;
	/// <summary>
	/// Set to true after a cache hit or a finished download; ParseRXList returns an empty list
	/// while it is false.
	/// </summary>
	public bool _ResultIsGood;
	public bool _IsLoading;
	public string _MsgStr = "";
	public string _FileNameStr = "";
	byte[] _ByteBuffer;

	public RxWebFileReader (string pFileNameStr, bool pAutoCacheFlag=false)
	{
		_AutoCacheFlag = pAutoCacheFlag;
		_FileNameStr = pFileNameStr;
		_WebClient = new HttpClient ();
	}
	/// <summary>
	/// Joins the documents folder with _FileNameStr. If _FileNameStr is an absolute path,
	/// Path.Combine returns that path on its own.
	/// </summary>
	public string GetFilePath()
	{		
		return System.IO.Path.Combine(
			System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments),_FileNameStr);
	}
	public string GetFileUrl()
	{	
		// Returns an empty string when caching is off, so callers get no URL for a file that this
		// reader never writes.
		if(_AutoCacheFlag!=true) return "";
		return "file://"+GetFilePath ();
	}
	public bool LoadFromCache ()
	{
		if(System.IO.File.Exists(GetFilePath())==true)
		{
			// Replaces _MsgStr with the whole file. Read errors are not caught here and pass to
			// the caller.
			_MsgStr = System.IO.File.ReadAllText (GetFilePath ());
			return true;
		}
		return false;
	}
	public bool SaveToCache ()
	{
		// A failed write is only logged and returns false; Load ignores the result, so a download
		// still counts as good.
		try{
			System.IO.File.WriteAllText (GetFilePath (), _MsgStr);
		}
		catch(Exception ex)
		{
			Console.WriteLine (GetType() + ".SaveToCache:" + GetFilePath () +"(" +_MsgStr + "):" + ex.ToString ());
			return false;
		}
		return true;
	}
	public bool LoadBinaryFromCache ()
	{
		if(System.IO.File.Exists(GetFilePath())==true)
		{
			// Replaces _ByteBuffer with the whole file; read errors pass to the caller as in
			// LoadFromCache.
			_ByteBuffer = System.IO.File.ReadAllBytes (GetFilePath ());
			return true;
		}
		return false;
	}
	public bool SaveBinaryToCache ()
	{
		try{
			System.IO.File.WriteAllBytes (GetFilePath (), _ByteBuffer);
		}
		catch(Exception ex)
		{
			Console.WriteLine (GetType() + ".SaveBinaryToCache:" + GetFilePath () +"():" + ex.ToString ());
			return false;
		}
		return true;
	}

	/// <summary>
	/// Steps run in this order: cache lookup, download, cache write. While a cached file exists it
	/// is returned without any network request, so a cached copy is never refreshed by this method.
	/// </summary>
	public async Task<bool> Load(string pURLStr,string pParameterStr="")
	{
		if(_WebClient==null) {
			Console.WriteLine ("RxWebFileReader: Load : _WebClient==null");
			return false;
		}
		// using cache	
		if(_AutoCacheFlag==true) 
		{
			if(_IsBinaryWebFile==true)
			{
				// A cache hit returns before _IsLoading is touched, so it stays at whatever value
				// it had.
				if(LoadBinaryFromCache()==true) { _ResultIsGood=true; return true; }
			}
			else
			{
				if(LoadFromCache()==true) { _ResultIsGood=true; return true; }
			}
		}	
		try{
			// Both flags are reset before the first await so code that polls them during the
			// download sees loading in progress and no good result yet.
			_ResultIsGood=false;
			_IsLoading=true;
			// The parameter is resolved against the URL here, not through BaseAddress, which the
			// client refuses to change once it has sent a request.
			Uri uri = new Uri(new Uri(pURLStr), pParameterStr);
			Console.WriteLine ("RxWebFileReader: Load : begin " + pURLStr+pParameterStr);
			if(_IsBinaryWebFile)
				_ByteBuffer = await _WebClient.GetByteArrayAsync (uri);
			else
				_MsgStr = await _WebClient.GetStringAsync (uri);
			Console.WriteLine ("RxWebFileReader: Load : done ");
		}
		catch(Exception ex)
		{
			// The field is assigned only after the await completes, so on failure _MsgStr or
			// _ByteBuffer keeps its earlier content.
			Console.WriteLine ("RxWebFileReader: Load : exception :" + pURLStr + pParameterStr +" :" +ex.ToString());
			_ResultIsGood=false;
			_IsLoading=false;
			return false;
		}
		// The cache is written only after a download succeeds, never after a failure.
		if(_AutoCacheFlag==true) 
		{
			if(_IsBinaryWebFile==true) SaveBinaryToCache ();
			else SaveToCache ();
		}
		_IsLoading=false;
		_ResultIsGood=true;
		Console.WriteLine ("RxWebFileReader: Load : finished " + pURLStr+pParameterStr);
		return true;
	}

	/// <summary>
	/// Expects the root element to be named pMainTagStr and returns the Value of each direct child
	/// named pTagStr. For example,
	/// "&lt;rxlist&gt;&lt;melding&gt;A&lt;/melding&gt;&lt;melding&gt;B&lt;/melding&gt;&lt;/rxlist&gt;"
	/// gives ["A","B"]. Value joins all nested text of a child. Malformed XML throws inside the
	/// try, is logged, and yields an empty list.
	/// </summary>
	public List<string> ParseRXList(string pTagStr="melding",string pMainTagStr="rxlist")
	{
		List<string> lList = new List<string> ();

		try{

			// After a binary load _MsgStr is not updated, so it is still empty unless an earlier
			// text load filled it.
			if(_ResultIsGood!=true || _MsgStr.Length==0) {
				Console.WriteLine ("RxWebFileReader: ParseRXList : warning : unable to parse result is not good: [" + _MsgStr +"]");
				return lList;
			}
			XDocument doc = XDocument.Parse (_MsgStr);
			if(doc==null) {
				Console.WriteLine ("RxWebFileReader: ParseRXList : exception : unable to parse document");
				return lList;
			}
			// On an XDocument, Element matches only the root element, so a root with a different
			// name returns an empty list.
			var rxlist = doc.Element (pMainTagStr);
			if(rxlist==null) {
				Console.WriteLine ("RxWebFileReader: ParseRXList : exception : unable to find list element");
				return lList;
			}
			var mldList = rxlist.Elements(pTagStr);
			if(mldList==null){
				Console.WriteLine ("RxWebFileReader: ParseRXList : exception : unable to find melding element");
				return lList;
			}
			foreach (var node in mldList) {
				lList.Add (node.Value);
			}
		}
		catch(Exception ex)
		{
			Console.WriteLine ("RxWebFileReader: ParseRXList : exception :" +ex.ToString());
		}
		return lList;
	}
}


public class RxCustomControls
{
	public RxCustomControls ()
	{
	}
}
//=============================================
public class RxBoolEventArgs : EventArgs
{
	/// <summary>
	/// Both setters are private, so the name and value are fixed when the object is constructed.
	/// </summary>
	public string PropertyName { get; private set; }
	public bool PropertyValue { get; private set; }

	public RxBoolEventArgs(string propertyName, bool propertyValue)
	{
		PropertyName = propertyName;
		PropertyValue = propertyValue;
	}
}
//=============================================
public class RxEntry : ExtendedEntry
{
	/// <summary>
	/// These colours are plain fields; changing them raises no property-change notification on the
	/// control.
	/// </summary>
	public Xamarin.Forms.Color EditBkgColor;	
	public Xamarin.Forms.Color EditTextColor;
	public Xamarin.Forms.Color EditTintColor;
	public RxEntry ()
		: base ()
	{
		EditBkgColor=Xamarin.Forms.Color.White;
		EditTextColor=Xamarin.Forms.Color.Black;
		EditTintColor=Xamarin.Forms.Color.Green;
		Xamarin.Forms.Color lColor = Xamarin.Forms.Color.Gray;
		// The placeholder uses gray made slightly lighter, with its luminosity raised by 0.02.
		PlaceholderColor=lColor.AddLuminosity(0.02);
	}
}
//=============================================
public class RxDatePicker : Xamarin.Forms.DatePicker
{
	/// <summary>
	/// These font settings are plain properties backed by fields that default to the RxFonts
	/// values; they are not bindable and raise no change notification.
	/// </summary>
	public string FontFamily { get{ return _FontFamily; } set{_FontFamily=value; } }
	public double FontSize { get{ return _FontSize; } set{ _FontSize=value; } }
	string _FontFamily = RxFonts.FontnameThin;
	double _FontSize = RxFonts.FontsizeM;
}
//=============================================
public class RxTimePicker : Xamarin.Forms.TimePicker
{
	/// <summary>
	/// Same font defaults and plain-property behaviour as RxDatePicker.
	/// </summary>
	public string FontFamily { get{ return _FontFamily; } set{_FontFamily=value; } }
	public double FontSize { get{ return _FontSize; } set{ _FontSize=value; } }
	string _FontFamily = RxFonts.FontnameThin;
	double _FontSize = RxFonts.FontsizeM;
}
//=============================================
public class RxPicker : Xamarin.Forms.Picker
{
	/// <summary>
	/// Same font defaults and plain-property behaviour as RxDatePicker.
	/// </summary>
	public string FontFamily { get{ return _FontFamily; } set{_FontFamily=value; } }
	public double FontSize { get{ return _FontSize; } set{ _FontSize=value; } }
	string _FontFamily = RxFonts.FontnameThin;
	double _FontSize = RxFonts.FontsizeM;
}
//=============================================
public class RxEditor : Xamarin.Forms.Editor
{
	public RxEditor()
		: base()
	{
	}
}
//=============================================
public class RxListView : Xamarin.Forms.ListView
{
	/// <summary>
	/// These flags are only stored here; nothing shown reads them.
	/// </summary>
	public bool Paging { get; set; }
	public bool Bouncing { get; set; }
	public bool DirectionalLockEnabled { get; set; }

	public int _StartTopIndex;
	public int _StartTopOffset;
	public int CurrentItem;

	/// <summary>
	/// Each action is called by its matching virtual method below; a null action turns that call
	/// into a no-op.
	/// </summary>
	public Action<Point> OnScrolled;
	public Action<Point> OnScrollAnimationEnded;
	public Action<Point> OnDecelerationEnded;
	public RxListView(Xamarin.Forms.ListViewCachingStrategy s)
		: base(s)
	{
		_StartTopIndex=0;
		_StartTopOffset = 0;
	}

	IList _Items;
	/// <summary>
	/// Gets/sets the list's items source
	/// </summary>
	public IList Items
	{
		get { return _Items; } 
		set
		{
			ItemsSource = value;
			_Items = value;
		}
	}

	/// <summary>
	/// An override that does not call the base method stops OnScrolled from firing; the same holds
	/// for the two methods below.
	/// </summary>
	public virtual void Scrolled(Point p)
	{
		if( OnScrolled != null )
			OnScrolled(p);
	}

	public virtual void ScrollAnimationEnded(Point p)
	{
		if( OnScrollAnimationEnded != null )
			OnScrollAnimationEnded(p);
	}

	public virtual void DecelerationEnded(Point p)
	{
		if( OnDecelerationEnded != null )
			OnDecelerationEnded(p);
	}
}
//=============================================
public class RxNavigationPage : Xamarin.Forms.NavigationPage
{
	public RxNavigationPage()
		: base()
	{
	}
}
//=============================================
public class RxTabbedPage : Xamarin.Forms.TabbedPage
{
	public RxTabbedPage()
		: base()
	{
	}
}
//=============================================
public class RxButton : Xamarin.Forms.Button
{
	public RxButton()
		: base()
	{
	}
}
//=============================================
public class RxLabel : Xamarin.Forms.Label
{
	public RxLabel()
		: base()
	{
	}
}
//=============================================
public class RxHtmlLabel : Xamarin.Forms.Label
{
	public RxHtmlLabel()
		: base()
	{
	}
}
//=============================================
public class RxLabelEntry: Xamarin.Forms.ContentView
{
	RxLabel mLabel;
	RxEntry mEntry;
	RxLabelEntry mPrevious;
	RxLabelEntry mNext;
	/// <summary>
	/// Holds the enum's default value until the constructor sets ImageOnBottom.
	/// </summary>
	ImageOrientation mOrientation;

	/// <summary>
	/// Called from the constructor's TextChanged handler with the entry's current text.
	/// </summary>
	public RxTextChangedHandler OnTextChanged;

	public ImageOrientation Orientation
	{
		get
		{
			return mOrientation;
		}
		set
		{
			// Each case makes the label and entry fill and expand, builds a new StackLayout and
			// replaces Content. This discards options set earlier through TextHorizontalOptions,
			// EntryHorizontalOptions or LayoutHorizontalOptions, so set Orientation before them.
			switch (value)
			{
			case ImageOrientation.ImageOnBottom:
				if(mLabel!=null)
				{
					mLabel.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
					mLabel.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
				}
				if(mEntry!=null)
				{
					mEntry.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
					mEntry.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
				}
				// Vertical stack with the label above the entry.
				var lFlexLayout1 = new StackLayout ();
				lFlexLayout1.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
				lFlexLayout1.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
				lFlexLayout1.Orientation = StackOrientation.Vertical;
				lFlexLayout1.Children.Add (mLabel);
				// Thickness(h, v) puts Preferences._Padding on the left and right and
				// Preferences._PaddingSmall on the top and bottom of the white frame around the
				// entry.
				lFlexLayout1.Children.Add (new ContentView() { 
					Padding = new Thickness (Preferences._Padding,Preferences._PaddingSmall), 
					BackgroundColor = Color.White, Content = mEntry  });
				this.Content = lFlexLayout1;
				break;
			case ImageOrientation.ImageOnTop:
				if(mLabel!=null)
				{
					mLabel.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
					mLabel.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
				}
				if(mEntry!=null)
				{
					mEntry.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
					mEntry.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
				}
				// Vertical stack with the entry above the label.
				var lFlexLayout2 = new StackLayout ();
				lFlexLayout2.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
				lFlexLayout2.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
				lFlexLayout2.Orientation = StackOrientation.Vertical;
				lFlexLayout2.Children.Add (new ContentView() { 
					Padding = new Thickness (Preferences._Padding,Preferences._PaddingSmall), 
					BackgroundColor = Color.White, Content = mEntry  });
				lFlexLayout2.Children.Add (mLabel);
				this.Content = lFlexLayout2;
				break;
			case ImageOrientation.ImageToLeft:
				if(mLabel!=null)
				{
					mLabel.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
					mLabel.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
				}
				if(mEntry!=null)
				{
					mEntry.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
					mEntry.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
				}
				// Horizontal stack with the entry to the left of the label.
				var lFlexLayout3 = new StackLayout ();
				lFlexLayout3.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
				lFlexLayout3.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
				lFlexLayout3.Orientation = StackOrientation.Horizontal;
				lFlexLayout3.Children.Add (new ContentView() { 
					Padding = new Thickness (Preferences._Padding,Preferences._PaddingSmall), 
					BackgroundColor = Color.White, Content = mEntry  });
				lFlexLayout3.Children.Add (mLabel);
				this.Content = lFlexLayout3;
				break;
			case ImageOrientation.ImageToRight:
				if(mLabel!=null)
				{
					mLabel.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
					mLabel.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
				}
				if(mEntry!=null)
				{
					mEntry.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
					mEntry.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
				}
				// Horizontal stack with the label to the left of the entry.
				var lFlexLayout4 = new StackLayout ();
				lFlexLayout4.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
				lFlexLayout4.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
				lFlexLayout4.Orientation = StackOrientation.Horizontal;
				lFlexLayout4.Children.Add (mLabel);
				lFlexLayout4.Children.Add (new ContentView() { 
					Padding = new Thickness (Preferences._Padding,Preferences._PaddingSmall), 
					BackgroundColor = Color.White, Content = mEntry  });
				this.Content = lFlexLayout4;
				break;
			}
			// Stored even when the value matches no case, in which case Content stays as it was.
			mOrientation = value;
		}
	}

	/// <summary>
	/// Returns -1 when there is no label, which is the same as Xamarin's value for an unset size
	/// request.
	/// </summary>
	public double TextWidthRequest{ 
		get { if (mLabel == null)
				return -1;
			return mLabel.WidthRequest; 
		} 
		set {			
			if (mLabel != null)
				mLabel.WidthRequest = value;

		}
	}
	public double TextHeightRequest{ 
		get { if (mLabel == null)
				return -1;
			return mLabel.HeightRequest; 
		} 
		set {			
			if (mLabel != null)
				mLabel.HeightRequest = value;

		}
	}
	public LayoutOptions TextHorizontalOptions{ 
		get { if (mLabel == null)
				return Xamarin.Forms.LayoutOptions.Fill;
			return mLabel.HorizontalOptions; 
		} 
		set {			
			if (mLabel != null)
				mLabel.HorizontalOptions = value;

		}
	}
	public LayoutOptions TextVerticalOptions{ 
		get { if (mLabel == null)
				return Xamarin.Forms.LayoutOptions.Fill;
			return mLabel.VerticalOptions; 
		} 
		set {			
			if (mLabel != null)
				mLabel.VerticalOptions = value;

		}
	}
	public LineBreakMode LineBreakMode{ 
		get { if (mLabel == null)
			return Xamarin.Forms.LineBreakMode.NoWrap;
			return mLabel.LineBreakMode; 
		}
		set {
			if (mLabel != null)
				mLabel.LineBreakMode = value;
		}
	}
	public string FontFamily{ 
		get { if (mLabel == null)
				return "";
			return mLabel.FontFamily; 
		} 
		set {			
			if (mLabel != null)
				mLabel.FontFamily = value;

		}
	}
	public double FontSize{ 
		get { if (mLabel == null)
				return 0.0;
			return mLabel.FontSize; 
		} 
		// Also copies the label's family and the new size to the entry. For example, setting
		// FontFamilyEntry to "X" and then FontSize to 14 leaves the entry using the label's
		// family, not "X".
		set {			
			if (mLabel != null)
			{
				mLabel.FontSize = value;
				if(mEntry!=null)
				{
					mEntry.Font = Xamarin.Forms.Font.OfSize (mLabel.FontFamily, mLabel.FontSize);
				}
			}
		}
	}
	public string FontFamilyEntry{ 
		get { if (mEntry == null)
				return "";
			return mEntry.Font.FontFamily; 
		} 
		// Builds a new Font that keeps the entry's current size; FontSizeEntry below does the same
		// but keeps the family.
		set {			
			if (mEntry != null)
				mEntry.Font = Xamarin.Forms.Font.OfSize(value,mEntry.Font.FontSize);
		}
	}
	public double FontSizeEntry{ 
		get { if (mEntry == null)
				return 0.0;
			return mEntry.Font.FontSize; 
		} 
		set {			
			if (mEntry != null)
				mEntry.Font = Xamarin.Forms.Font.OfSize(mEntry.Font.FontFamily,value);
		}
	}
	public FontAttributes FontAttributes
	{ 
		set { if (mLabel != null) mLabel.FontAttributes = value; }
		get { if (mLabel == null) return FontAttributes.None; return mLabel.FontAttributes; }
	}
	public RxLabel Label{ 
		get { return mLabel; } 
	}

	public string Text{ 
		get { if (mLabel == null)
				return "";
			return mLabel.Text; 
		} 
		set {			
			if (mLabel != null)
				mLabel.Text = value;

		}
	}
	public Xamarin.Forms.Color TextColor{ 
		get { if (mLabel == null)
			return Xamarin.Forms.Color.Transparent;
			return mLabel.TextColor; 
		} 
		set {			
			if (mLabel != null)
				mLabel.TextColor = value;

		}
	}
	public Xamarin.Forms.Color EditBkgColor{ 
		get { if (mEntry == null)
			return Xamarin.Forms.Color.Transparent;
			return mEntry.EditBkgColor; 
		} 
		set {			
			if (mEntry != null)
				mEntry.EditBkgColor = value;

		}
	}
	public Xamarin.Forms.Color EditTextColor{ 
		get { if (mEntry == null)
			return Xamarin.Forms.Color.Transparent;
			return mEntry.EditTextColor; 
		} 
		set {			
			if (mEntry != null)
				mEntry.EditTextColor = value;

		}
	}
	public LayoutOptions EntryHorizontalOptions{ 
		get { if (mEntry == null)
				return Xamarin.Forms.LayoutOptions.Fill;
			return mEntry.HorizontalOptions; 
		} 
		set {			
			if (mEntry != null)
				mEntry.HorizontalOptions = value;

		}
	}
	public LayoutOptions EntryVerticalOptions{ 
		get { if (mEntry == null)
				return Xamarin.Forms.LayoutOptions.Fill;
			return mEntry.VerticalOptions; 
		} 
		set {			
			if (mEntry != null)
				mEntry.VerticalOptions = value;

		}
	}
	/// <summary>
	/// Applies to the StackLayout built by the last Orientation set; a later Orientation change
	/// replaces it with a FillAndExpand layout.
	/// </summary>
	public LayoutOptions LayoutHorizontalOptions{ 
		get { if (Content == null)
				return Xamarin.Forms.LayoutOptions.Fill;
			return Content.HorizontalOptions; 
		} 
		set {			
			if (Content != null)
				Content.HorizontalOptions = value;

		}
	}
	public LayoutOptions LayoutVerticalOptions{ 
		get { if (Content == null)
				return Xamarin.Forms.LayoutOptions.Fill;
			return Content.VerticalOptions; 
		} 
		set {			
			if (Content != null)
				Content.VerticalOptions = value;

		}
	}
	public TextAlignment HorizontalTextAlignment
	{ 
		set { if (mLabel != null) mLabel.HorizontalTextAlignment = value; }
		get { if (mLabel == null) return TextAlignment.Start; return mLabel.HorizontalTextAlignment; }
	}
	public TextAlignment VerticalTextAlignment
	{ 
		set { if (mLabel != null) mLabel.VerticalTextAlignment = value; }
		get { if (mLabel == null) return TextAlignment.Start; return mLabel.VerticalTextAlignment; }
	}
	public double ValueWidthRequest{ 
		get { if (mEntry == null)
				return -1;
			return mEntry.WidthRequest; 
		} 
		set {			
			if (mEntry != null)
				mEntry.WidthRequest = value;

		}
	}
	public double ValueHeightRequest{ 
		get { if (mEntry == null)
				return -1;
			return mEntry.HeightRequest; 
		} 
		set {			
			if (mEntry != null)
				mEntry.HeightRequest = value;

		}
	}
	public string ValueText{ 
		get { if (mEntry == null)
				return "";
			return mEntry.Text; 
		} 
		set {			
			if (mEntry != null)
				mEntry.Text = value;

		}
	}
	public Xamarin.Forms.Color ValueTextColor{ 
		get { if (mEntry == null)
			return Xamarin.Forms.Color.Gray;
			return mEntry.TextColor; 
		} 
		set {			
			if (mEntry != null)
				mEntry.TextColor = value;

		}
	}
	public string Placeholder{ 
		get { if (mEntry == null)
				return "";
			return mEntry.Placeholder; 
		} 
		set {			
			if (mEntry != null)
				mEntry.Placeholder = value;

		}
	}
	public Xamarin.Forms.Color PlaceholderColor{ 
		get { if (mEntry == null)
			return Xamarin.Forms.Color.Gray;
			return mEntry.PlaceholderColor; 
		} 
		set {			
			if (mEntry != null)
				mEntry.PlaceholderColor = value;

		}
	}
	public Keyboard Keyboard{ 
		get { if (mEntry == null)
				return Xamarin.Forms.Keyboard.Default;
			return mEntry.Keyboard; 
		} 
		set {			
			if (mEntry != null)
				mEntry.Keyboard = value;

		}
	}
	public bool IsPassword{ 
		get { if (mEntry == null)
				return false;
			return mEntry.IsPassword; 
		} 
		set {			
			if (mEntry != null)
				mEntry.IsPassword = value;

		}
	}

	/// <summary>
	/// Each set with a usable value adds another Completed handler and removes none. The handlers
	/// read mPrevious when they run, so they all focus the latest target. A null value is ignored
	/// and leaves the earlier link in place.
	/// </summary>
	public RxLabelEntry Previous
	{
		get
		{
			if (mEntry==null) return null;
			return mPrevious;
		}
		set
		{
			if (mEntry!=null && value!=null && value.Entry!=null) {
				mPrevious = value;
				mEntry.Completed += (object sender, EventArgs e) =>  mPrevious.Entry.Focus ();
			}
		}
	}
	/// <summary>
	/// If both Previous and Next are set, one Completed event runs the handlers of both, in the
	/// order they were added.
	/// </summary>
	public RxLabelEntry Next
	{
		get
		{
			if (mEntry==null) return null;
			return mNext;
		}
		set
		{
			if (mEntry!=null && value!=null && value.Entry!=null) {
				mNext = value;
				mEntry.Completed += (object sender, EventArgs e) =>  mNext.Entry.Focus ();
			}
		}
	}
	public RxEntry Entry
	{
		get
		{
			return mEntry;
		}
	}

	/// <summary>
	/// Orientation is set last because its setter puts mLabel and mEntry into the layout; setting
	/// it before they exist would leave the layout without them.
	/// </summary>
	public RxLabelEntry ()
		: base()
	{
		mLabel = new RxLabel (){ Text = "item", FontFamily = RxFonts.FontnameThick, FontSize = RxFonts.FontsizeMPlus,
			VerticalTextAlignment = TextAlignment.Center };

		mEntry = new RxEntry() { Placeholder = "", BackgroundColor = Xamarin.Forms.Color.White, Keyboard = Xamarin.Forms.Keyboard.Default };
		// Passes mEntry.Text, which holds the same text as the event's new value at this point.
		mEntry.TextChanged += (object sender, TextChangedEventArgs EventArgs) =>  { 
			if (OnTextChanged!=null) OnTextChanged(mEntry.Text); };
		Orientation=ImageOrientation.ImageOnBottom;
	}

}
}
