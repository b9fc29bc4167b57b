/*
 * Checks pages reached from the side menu and the header icons, the icon legend and its start
 * toggle, the text size in popups, and links inside bundled pages. OpenAndClose is the shared
 * step: bracketed names are tapped directly and other names go through Phone.Menu. It then waits
 * for the popup and its text, closes it and waits for the main page.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MeldaRa.Tests
{
	/// <summary>J24-J30: the icon legend, the pages of the menu and the header, text size, links in pages.</summary>
	[Collection("app")]
	public class PagesTests
	{
		/// <summary>Opens a page from the menu or the header, checks its text and closes it.</summary>
		private static void OpenAndClose(Phone phone, string open, string text)
		{
			// Texts that start with a bracket are screen items such as header images; anything
			// else is an item of the side menu.
			if (open.StartsWith("["))
				phone.Tap(open);
			else
				phone.Menu(open);
			phone.WaitFor("== PopupWebPage");
			phone.WaitFor(text);
			// The close button carries the current language's label; after the switch to German in
			// J26 it reads "Schließen".
			phone.Tap(phone.Screen.Contains("Schließen") ? "Schließen" : "Close");
			phone.WaitFor("== MainPage");
		}

		[Fact]
		public void J24_TheLegendClosesStaysHiddenWhenToggledOffAndOpensFromTheMenu()
		{
			using (var lBackend = new Backend())
			using (var lPhone = Phone.SignedIn(lBackend.Url))
			{
				Assert.Contains("Welcome ann", lPhone.Screen);
				// Unticking the start toggle and then closing the legend sets hideicons on ann's
				// account row.
				lPhone.Tap("Show this message at start");
				Assert.Contains("[img CheckNormal.png]", lPhone.Screen);
				lPhone.Tap("Got it");
				Assert.DoesNotContain("Welcome ann", lPhone.Screen);
				Assert.True((bool)lBackend.Get("/tables/Account/acc_ann")["hideicons"]);

				lPhone.Menu("Our icons");
				lPhone.WaitFor("Welcome ann");
				lPhone.Tap("Got it");

				lPhone.Menu("Sign out");
				lPhone.ToSignIn();
				lPhone.SignIn("ann", "welcome123");
				// After signing out and back in within the same app, a one-second wait must still
				// show no legend.
				lPhone.Do("wait 1");
				Assert.DoesNotContain("Got it", lPhone.Screen);
			}
		}

		[Fact]
		public void J25_J27_J28_MenuPagesOpenAndClose()
		{
			using (var lBackend = new Backend())
			using (var lPhone = Phone.SignedIn(lBackend.Url))
			{
				OpenAndClose(lPhone, "Instructions", "MeldaRa gives you one small activity a day");
				OpenAndClose(lPhone, "Health information", "Start gently and build up slowly.");
				OpenAndClose(lPhone, "Privacy policy", "We do not sell your data.");
			}
		}

		[Fact]
		public void J26_TopTipsInTheCurrentLanguage()
		{
			using (var lBackend = new Backend())
			using (var lPhone = Phone.SignedIn(lBackend.Url))
			{
				lPhone.Tap("Got it");
				OpenAndClose(lPhone, "[img toptips]", "Do your brain buff at the same time every day.");
				lPhone.Menu("My account");
				lPhone.WaitFor("== MijnAccount");
				lPhone.Tap("Deutsch");
				// After choosing Deutsch the button labels are German, so the save button is
				// "Speichern".
				lPhone.Tap("Speichern");
				lPhone.WaitFor("== MainPage");
				OpenAndClose(lPhone, "[img toptips]", "Mach deinen Brain Buff jeden Tag zur gleichen Zeit.");
			}
		}

		[Fact]
		public void J29_TextSizeReachesAnOpenPopupPage()
		{
			using (var lBackend = new Backend())
			using (var lPhone = Phone.SignedIn(lBackend.Url))
			{
				// A+ grows popup text to 18px and -A brings it back to 16px; each size is checked
				// on a newly opened Instructions page.
				lPhone.Menu("A+");
				lPhone.Tap("Instructions");
				lPhone.WaitFor("[text size 18px]");
				lPhone.Tap("Close");
				lPhone.WaitFor("== MainPage");
				lPhone.Menu("-A");
				lPhone.Tap("Instructions");
				lPhone.WaitFor("[text size 16px]");
			}
		}

		[Fact]
		public void J30_LinksInAPageOpenTheMailAppAndAnotherPageThatGoesBack()
		{
			using (var lBackend = new Backend())
			using (var lPhone = Phone.Start(lBackend.Url))
			{
				lPhone.WaitFor("== LanguagePage");
				lPhone.Tap("GET STARTED");
				lPhone.WaitFor("[link] Questions? Write to us");
				lPhone.Tap("[link] Questions? Write to us");
				// The mailto link shows as an [open] line on the screen.
				Assert.Contains("[open] mailto:info@meldara.example", lPhone.Screen);
				lPhone.Tap("[link] Read our top tips");
				lPhone.WaitFor("== AppHTMLPage \"en-toptips.html\"");
				lPhone.WaitFor("Ask a friend to join you.");
				// The back arrow on the bundled page returns to the introduction, from which Next
				// still reaches sign-in.
				lPhone.Tap("[img icon_arrow_left]");
				lPhone.WaitFor("== InstructionPage");
				lPhone.Tap("Next");
				lPhone.WaitFor("== SignInPage");
			}
		}
	}
}
