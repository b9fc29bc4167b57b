/*
 * Holds the app's color palette as public static Xamarin.Forms.Color fields, plus one helper that
 * can turn a color gray. Most fields are built from 0–255 RGB integers. The rest are aliases of,
 * or luminosity adjustments to, fields declared earlier. Static initializers run top to bottom, so
 * each derived field reads the value its source has at that moment. Color is a struct and the
 * fields are not readonly, so each alias holds its own copy: reassigning a source field at run
 * time leaves the fields derived from it unchanged.
 */
namespace MeldaRa
{
	/// <summary>
	/// Has no instance members; every member is static and is reached through the class name.
	/// </summary>
	public class RxColors
	{
		/// <summary>
		/// Returns pColor unchanged unless pBool is true. When it is true, returns an opaque gray
		/// whose three channels all equal the plain mean of red, green and blue.
		/// </summary>
		public static Xamarin.Forms.Color GrayScale (Xamarin.Forms.Color pColor, bool pBool = false) 
		{ 
			if (pBool) 
			{ 
				// R, G and B are doubles in the 0–1 range, and dividing by 3.0 keeps the result
				// fractional. Example: R 0.9, G 0.3, B 0.0 give Zed 0.4. This is an unweighted
				// average, not a perceptual luminance.
				double Zed =(pColor.R + pColor.B + pColor.G)/3.0;
				// Zed is a 0–1 double, so the double overload of FromRgb is chosen, not the 0–255
				// integer one. The new color has full alpha, so any transparency in pColor is
				// lost.
				return Xamarin.Forms.Color.FromRgb (Zed, Zed,Zed);
			}
			// The default pBool of false makes a one-argument call a no-op.
			return pColor;
		}
		/// <summary>
		/// FromRgb with int arguments takes channels in 0–255 and yields an opaque color. Every
		/// initializer in the class runs once, in declaration order, when the class is first used.
		/// </summary>
		public static Xamarin.Forms.Color SIGNIN_PASSWORD = Xamarin.Forms.Color.FromRgb(215,2,127);
		public static Xamarin.Forms.Color SIGNIN_LOGIN = Xamarin.Forms.Color.FromRgb(36,187,191);
		public static Xamarin.Forms.Color SIGNIN_REGISTER = Xamarin.Forms.Color.FromRgb(164,24,111);
		public static Xamarin.Forms.Color REGISTER_BACK = Xamarin.Forms.Color.FromRgb(41,3,131);
		public static Xamarin.Forms.Color REGISTER_REGISTER = Xamarin.Forms.Color.FromRgb(36,187,191);

		public static Xamarin.Forms.Color BUFF_LINK = Xamarin.Forms.Color.FromRgb (113,168,208);
		/// <summary>
		/// FromHex parses a "#RRGGBB" string, giving an opaque color like the FromRgb fields around
		/// it.
		/// </summary>
		public static Xamarin.Forms.Color BUFF_LINK2 = Xamarin.Forms.Color.FromHex("#D10074");

		public static Xamarin.Forms.Color HEADER_BKG_COLOR = Xamarin.Forms.Color.FromRgb(230,230,230);
		public static Xamarin.Forms.Color HEADER_TEXT_COLOR  = Xamarin.Forms.Color.FromRgb(50,50,50);

		public static Xamarin.Forms.Color DESKTOP_TEXT_COLOR = Xamarin.Forms.Color.FromRgb(70,70,70);
		public static Xamarin.Forms.Color DESKTOP_BKG_COLOR = Xamarin.Forms.Color.FromRgb(255,255,255);

		public static Xamarin.Forms.Color PANEL_TEXT_COLOR = Xamarin.Forms.Color.FromRgb(105,106,111);
		public static Xamarin.Forms.Color PANEL_BKG_COLOR = Xamarin.Forms.Color.FromRgb(229,229,229);

		/// <summary>
		/// With FromRgba the fourth int is alpha on the same 0–255 scale. Here 80 gives about 31%
		/// opacity (80/255) and 100 about 39%. ACTIVITY_BKG_COLOR's 120 gives about 47%.
		/// </summary>
		public static Xamarin.Forms.Color MOBILE_TAB_SHADE = Xamarin.Forms.Color.FromRgba(180,182,180,80);
		public static Xamarin.Forms.Color MOBILE_TAB_SELECT_SHADE = Xamarin.Forms.Color.FromRgba(12,182,147,100);
		public static Xamarin.Forms.Color MOBILE_TAB_COLOR = Xamarin.Forms.Color.FromRgb(12,183,147);
		/// <summary>
		/// AddLuminosity(0) goes through hue, saturation and luminosity and adds nothing, so the
		/// result equals MOBILE_TAB_COLOR up to rounding. It must stay below that field: placed
		/// above it, the initializer would read the field's uninitialized default.
		/// </summary>
		public static Xamarin.Forms.Color MOBILE_BUTTON_COLOR = MOBILE_TAB_COLOR.AddLuminosity(0);
	
		/// <summary>
		/// Adding 1 pushes luminosity past the 0–1 range. The library clamps it to 1, so this is
		/// white whatever MOBILE_BUTTON_COLOR holds.
		/// </summary>
		public static Xamarin.Forms.Color MOBILE_BUTTON_TEXT_COLOR = MOBILE_BUTTON_COLOR.AddLuminosity(1);

		public static Xamarin.Forms.Color MOBILE_CANCEL_COLOR = Xamarin.Forms.Color.FromRgb(203,199,191);
		public static Xamarin.Forms.Color MOBILE_ACCEPT_COLOR = Xamarin.Forms.Color.FromRgb(32,179,183);

		public static Xamarin.Forms.Color MOBILE_SHARE_TWITTER_COLOR = Xamarin.Forms.Color.FromRgb(87,160,204);
		public static Xamarin.Forms.Color MOBILE_SHARE_FACEBOOK_COLOR = Xamarin.Forms.Color.FromRgb(57,88,153);

		public static Xamarin.Forms.Color GAME_TEXT_COLOR = Xamarin.Forms.Color.FromRgb(116,118,120);
		/// <summary>
		/// Luminosity is (max + min) / 2 of the channels. Example: (120 + 116) / 2 / 255 ≈ 0.463,
		/// plus 0.05 gives about 0.513, a slightly lighter gray with the same hue.
		/// </summary>
		public static Xamarin.Forms.Color GAME_TEXT_ACTIVE_COLOR = GAME_TEXT_COLOR.AddLuminosity(0.05);

		public static Xamarin.Forms.Color MENUTAB_SELECT_COLOR = Xamarin.Forms.Color.FromRgb(240,10,2);
		public static Xamarin.Forms.Color MENUTAB_BKG_COLOR = Xamarin.Forms.Color.FromRgb(113,118,122);

		public static Xamarin.Forms.Color MOBILE_TAB_COLOR_LIGHT = Xamarin.Forms.Color.FromRgb(155,213,198);

		public static Xamarin.Forms.Color MOBILE_TAB_SELECT_COLOR = Xamarin.Forms.Color.FromRgb(222,116,28);

		public static Xamarin.Forms.Color MOBILE_TAB_DISABLE_COLOR = Xamarin.Forms.Color.FromRgb(134,134,134);
		public static Xamarin.Forms.Color MOBILE_TAB_DISABLE_COLOR_LIGHT = Xamarin.Forms.Color.FromRgb(218,218,218);

		public static Xamarin.Forms.Color MOBILE_TAB_TEXT_COLOR = Xamarin.Forms.Color.FromRgb(255,255,255);

		public static Xamarin.Forms.Color MOBILE_HEADER_TEXT_COLOR = Xamarin.Forms.Color.FromRgb(58,58,56);
		public static Xamarin.Forms.Color MOBILE_HEADER_TEXT_COLOR_LIGHT = Xamarin.Forms.Color.FromRgb(62,62,62);

		public static Xamarin.Forms.Color MOBILE_EDIT_BKG_COLOR = Xamarin.Forms.Color.FromRgb(217,234,228);
		public static Xamarin.Forms.Color MOBILE_EDIT_TEXT_COLOR = Xamarin.Forms.Color.FromRgb(1,1,1);

		public static Xamarin.Forms.Color MOBILE_GROUP_COLOR = Xamarin.Forms.Color.FromRgb(131,204,184);

		public static Xamarin.Forms.Color MOBILE_LOG_BKG_COLOR = Xamarin.Forms.Color.FromRgb(234,245,241);
		public static Xamarin.Forms.Color MOBILE_LOG_TIME_COLOR = Xamarin.Forms.Color.FromRgb(255,255,255);
		public static Xamarin.Forms.Color MOBILE_MOMENT_PHOTO_BKG_COLOR = Xamarin.Forms.Color.FromRgb(179,226,208);

		public static Xamarin.Forms.Color DESKTOP_WINDOW1_COLOR = Xamarin.Forms.Color.FromRgb(193,228,215);
		/// <summary>
		/// A zero-luminosity copy like MOBILE_BUTTON_COLOR, here of MOBILE_TAB_SELECT_COLOR, which
		/// is declared earlier as the ordering requires.
		/// </summary>
		public static Xamarin.Forms.Color MOBILE_BUTTON_SELECT_COLOR = MOBILE_TAB_SELECT_COLOR.AddLuminosity(0);
		public static Xamarin.Forms.Color HEADER_ZORGER_BKG_COLOR = Xamarin.Forms.Color.FromRgb(201,109,84);
		public static Xamarin.Forms.Color FOOTER_BKG_COLOR = Xamarin.Forms.Color.FromRgb(93,110,111);
		/// <summary>
		/// Alpha 120 lets about half of what lies underneath show through.
		/// </summary>
		public static Xamarin.Forms.Color ACTIVITY_BKG_COLOR = Xamarin.Forms.Color.FromRgba(80,80,80,120);

		public static Xamarin.Forms.Color MOMENT_TEXT_COLOR = Xamarin.Forms.Color.FromRgb(220,220,220);
		public static Xamarin.Forms.Color MOMENT_TEXT_ACTIVE_COLOR = Xamarin.Forms.Color.FromRgb(220,220,220);

		public static Xamarin.Forms.Color DESKTOP_WINDOW2_COLOR = Xamarin.Forms.Color.FromRgb(212,236,226);
		/// <summary>
		/// Example: DESKTOP_WINDOW1_COLOR has luminosity (228 + 193) / 2 / 255 ≈ 0.825, and adding
		/// 0.01 gives about 0.835. The source field must remain declared above this line.
		/// </summary>
		public static Xamarin.Forms.Color DESKTOP_WINDOW3_COLOR = DESKTOP_WINDOW1_COLOR.AddLuminosity(0.01);
		public static Xamarin.Forms.Color BUTTON_BKG_COLOR = Xamarin.Forms.Color.FromRgb(12,182,147);
		/// <summary>
		/// Copies the value HEADER_TEXT_COLOR has at initialization. The MENUBUTTON aliases below
		/// work the same way, and their sources are all declared earlier.
		/// </summary>
		public static Xamarin.Forms.Color BUTTON_TEXT_COLOR = HEADER_TEXT_COLOR;
		public static Xamarin.Forms.Color MENUBUTTON_BKG_COLOR = Xamarin.Forms.Color.FromRgb(155,213,196);
		public static Xamarin.Forms.Color MENUBUTTON_TEXT_COLOR = Xamarin.Forms.Color.FromRgb(59,64,68);

		public static Xamarin.Forms.Color MENUBUTTON1_BKG_COLOR = HEADER_BKG_COLOR;
		public static Xamarin.Forms.Color MENUBUTTON1_TEXT_COLOR = Xamarin.Forms.Color.FromRgb(250,250,250);

		public static Xamarin.Forms.Color MENUBUTTON2_BKG_COLOR = DESKTOP_BKG_COLOR;
		public static Xamarin.Forms.Color MENUBUTTON2_TEXT_COLOR = DESKTOP_TEXT_COLOR;
		public static Xamarin.Forms.Color MENUBUTTON2_BORDER_COLOR = FOOTER_BKG_COLOR;

		public static Xamarin.Forms.Color MENUBUTTON3_BKG_COLOR = DESKTOP_WINDOW2_COLOR;
		public static Xamarin.Forms.Color MENUBUTTON3_TEXT_COLOR = DESKTOP_TEXT_COLOR;

		public static Xamarin.Forms.Color MENUTAB_COLOR = Xamarin.Forms.Color.FromRgb(155,213,196);
		public static Xamarin.Forms.Color MENUTAB_TEXT_COLOR = Xamarin.Forms.Color.FromRgb(12,182,147);
		public static Xamarin.Forms.Color MENUTAB_SELECT_TEXT_COLOR = Xamarin.Forms.Color.FromRgb(12,182,147);

		public static Xamarin.Forms.Color MENUTAB2_COLOR = Xamarin.Forms.Color.FromRgb(120,193,188);
		public static Xamarin.Forms.Color MENUTAB2_TEXT_COLOR = Xamarin.Forms.Color.FromRgb(243,254,248);
		public static Xamarin.Forms.Color MENUTAB2_SELECT_COLOR = Xamarin.Forms.Color.FromRgb(122,150,146);
		public static Xamarin.Forms.Color MENUTAB2_SELECT_TEXT_COLOR = Xamarin.Forms.Color.FromRgb(215,231,224);


		public static Xamarin.Forms.Color PHOTO_HEADER_BKG_COLOR = Xamarin.Forms.Color.FromRgb(141,180,193);
		public static Xamarin.Forms.Color PHOTO_FOOTER_BKG_COLOR = Xamarin.Forms.Color.FromRgb(75,70,71);
		public static Xamarin.Forms.Color PHOTO_DESKTOP_BKG_COLOR = Xamarin.Forms.Color.FromRgb(94,111,111);
		public static Xamarin.Forms.Color PHOTO_DESKTOP2_BKG_COLOR = Xamarin.Forms.Color.FromRgb(110,126,126);

		public static Xamarin.Forms.Color TABLE_ROW0_COLOR = Xamarin.Forms.Color.FromRgb(180,223,209);
		public static Xamarin.Forms.Color TABLE_ROW0_TEXT_COLOR = Xamarin.Forms.Color.FromRgb(20,20,20);
		public static Xamarin.Forms.Color TABLE_ROW1_COLOR = Xamarin.Forms.Color.FromRgb(228,243,237);
		public static Xamarin.Forms.Color TABLE_ROW1_TEXT_COLOR = Xamarin.Forms.Color.FromRgb(20,20,20);

		public static Xamarin.Forms.Color TABLE_COLOM0_COLOR = Xamarin.Forms.Color.FromRgb(212,236,226);
		public static Xamarin.Forms.Color TABLE_COLOM1_COLOR = Xamarin.Forms.Color.FromRgb(228,243,237);
		public static Xamarin.Forms.Color TABLE_COLOM2_COLOR = Xamarin.Forms.Color.FromRgb(155,213,196);
		public static Xamarin.Forms.Color TABLE_COLOM3_COLOR = Xamarin.Forms.Color.FromRgb(192,228,217);
		public static Xamarin.Forms.Color WEEKDAY_ITEMBKG_COLOR = Xamarin.Forms.Color.FromRgb(183,224,211);

		public static Xamarin.Forms.Color AGENDATYPE_DOKTER = Xamarin.Forms.Color.FromRgb(222,118,28);
		public static Xamarin.Forms.Color AGENDATYPE_ZIEKENHUIS = Xamarin.Forms.Color.FromRgb(135,77,133);
		public static Xamarin.Forms.Color AGENDATYPE_MEDICIJNEN = Xamarin.Forms.Color.FromRgb(168,137,82); 
		public static Xamarin.Forms.Color AGENDATYPE_VERJAARDAG = Xamarin.Forms.Color.FromRgb(74,146,106);
		public static Xamarin.Forms.Color AGENDATYPE_MAALTIJD = Xamarin.Forms.Color.FromRgb(116,130,19);
		public static Xamarin.Forms.Color AGENDATYPE_VUILNIS = Xamarin.Forms.Color.FromRgb(57,125,176);
		public static Xamarin.Forms.Color AGENDATYPE_ACTIVITEIT = Xamarin.Forms.Color.FromRgb(189,79,83);
		public static Xamarin.Forms.Color AGENDATYPE_ALLES = Xamarin.Forms.Color.FromRgb(119,120,123);
		public static Xamarin.Forms.Color AGENDATYPE_ANDERS = Xamarin.Forms.Color.FromRgb(100,171,175);

		/// <summary>
		/// Reuses an agenda color. Every FRIENDS alias depends on fields declared above it, so this
		/// group must stay below them.
		/// </summary>
		public static Xamarin.Forms.Color FRIENDS_ACTIVE_PATIENT = AGENDATYPE_VUILNIS;
		public static Xamarin.Forms.Color FRIENDS_TEXT_COLOR = DESKTOP_TEXT_COLOR;
		public static Xamarin.Forms.Color FRIENDS_ACCEPTED = DESKTOP_WINDOW2_COLOR;
		public static Xamarin.Forms.Color FRIENDS_PENDING = TABLE_ROW0_COLOR;
		/// <summary>
		/// Shares TABLE_ROW0_COLOR with FRIENDS_PENDING, so the two states look the same unless one
		/// field is reassigned.
		/// </summary>
		public static Xamarin.Forms.Color FRIENDS_INREQUEST = TABLE_ROW0_COLOR;
		public static Xamarin.Forms.Color FRIENDS_SELECTED = Xamarin.Forms.Color.White;
		public static Xamarin.Forms.Color FRIENDS_NORMAL = DESKTOP_TEXT_COLOR;
		public static Xamarin.Forms.Color FRIENDS_TEXT_PENDING = Xamarin.Forms.Color.FromRgb(130,130,130);

		/// <summary>
		/// Set from FRIENDS_TEXT_PENDING, declared just above, so it is the opaque gray
		/// 130,130,130.
		/// </summary>
		public static Xamarin.Forms.Color GRAY = FRIENDS_TEXT_PENDING;
		public static Xamarin.Forms.Color WARNING_LEVEL1 = Xamarin.Forms.Color.FromRgb(250,20,20);
		public static Xamarin.Forms.Color WARNING_LEVEL2 = Xamarin.Forms.Color.FromRgb(250,180,20);
		public static Xamarin.Forms.Color WARNING_LEVEL3 = Xamarin.Forms.Color.FromRgb(150,110,10);

	}
}
