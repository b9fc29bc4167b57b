/*
 * Walks the first pages of the app: the language flags, the introduction, sign-in by name or
 * e-mail with its refusals, and automatic sign-in from a saved session. Each test gets its own
 * backend and phone. J04 passes one data directory to two app starts, so the second start finds
 * the session saved by the first.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace MeldaRa.Tests
{
	/// <summary>J01-J04: language, introduction, sign in, automatic sign-in.</summary>
	[Collection("app")]
	public class SignInTests
	{
		[Fact]
		public void J01_FlagsSwitchTheTextsAndConfirmOpensTheIntroduction()
		{
			using (var lBackend = new Backend())
			using (var lPhone = Phone.Start(lBackend.Url))
			{
				lPhone.WaitFor("== LanguagePage");
				lPhone.Tap("[img flagfr.png]");
				Assert.Contains("Choisissez votre langue", lPhone.Screen);
				lPhone.Tap("[img flagen.png]");
				Assert.Contains("Choose your language", lPhone.Screen);

				lPhone.Tap("GET STARTED");
				lPhone.WaitFor("== InstructionPage");
				lPhone.WaitFor("MeldaRa gives you one small activity a day");
			}
		}

		[Fact]
		public void J02_NextReplacesTheIntroductionWithSignIn()
		{
			using (var lBackend = new Backend())
			using (var lPhone = Phone.Start(lBackend.Url))
			{
				lPhone.ToSignIn();
				// Back from the sign-in page stays on it, so Next replaced the introduction rather
				// than opening on top of it.
				lPhone.Do("back");
				Assert.StartsWith("== SignInPage", lPhone.Screen);
			}
		}

		[Fact]
		public void J03_SignInByUsernameShowsTheMainPageWithTheBuffOfTheDay()
		{
			using (var lBackend = new Backend())
			using (var lPhone = Phone.SignedIn(lBackend.Url))
			{
				Assert.Contains("Welcome ann", lPhone.Screen);
				lPhone.Tap("Got it");
				lPhone.Tap("[img ichomeselected2]");
				lPhone.WaitFor("Today's brain buff");
				Assert.Contains("Take a ten minute walk", lPhone.Screen);
			}
		}

		[Fact]
		public void J03_SignInByEmailAndItsRefusals()
		{
			using (var lBackend = new Backend())
			using (var lPhone = Phone.Start(lBackend.Url))
			{
				lPhone.ToSignIn();
				// Empty fields give the alert titled Error; a wrong password gives a refusal
				// without that title.
				lPhone.Tap("SIGN IN");
				Assert.Contains("[alert] Error | Sign-in failed: check the username and password.", lPhone.Screen);
				lPhone.Do("ok");

				lPhone.Type("[entry: Username or e-mail address]", "ann");
				lPhone.Type("[entry: Password]", "welcome124");
				lPhone.Tap("SIGN IN");
				lPhone.WaitFor("[alert] Sign-in failed: check the username and password.");
				lPhone.Do("ok");

				lPhone.SignIn("ann@example.org", "welcome123");
				Assert.Contains("Welcome ann", lPhone.Screen);
			}
		}

		[Fact]
		public void J04_ASavedSessionSignsInByItselfAndResumeReloads()
		{
			using (var lBackend = new Backend())
			{
				// The test creates and deletes this directory itself, since Phone deletes only the
				// directories it created.
				string lData = System.IO.Directory.CreateTempSubdirectory("meldara-phone").FullName;
				using (var lPhone = Phone.Start(lBackend.Url, lData))
				{
					lPhone.ToSignIn();
					lPhone.SignIn("ann", "welcome123");
				}
				using (var lPhone = Phone.Start(lBackend.Url, lData))
				{
					lPhone.WaitFor("Welcome ann");
					// Profile reads are counted once the automatic sign-in shows; sleep then
					// resume must add exactly one more, polled for up to five seconds.
					int lReads = Regex.Matches(lBackend.Log, "GET /tables/Profiles").Count;
					lPhone.Do("sleep");
					lPhone.Do("resume");
					for (int i = 0; i < 50 && Regex.Matches(lBackend.Log, "GET /tables/Profiles").Count == lReads; i++)
						System.Threading.Thread.Sleep(100);
					Assert.Equal(lReads + 1, Regex.Matches(lBackend.Log, "GET /tables/Profiles").Count);
				}
				System.IO.Directory.Delete(lData, true);
			}
		}
	}
}
