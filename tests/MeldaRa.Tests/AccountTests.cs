using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MeldaRa.Tests
{
	/// <summary>J07, J09-J12: forgotten password, my account, change password, delete account, sign out.</summary>
	[Collection("app")]
	public class AccountTests
	{
		private static JObject Ann(Backend backend)
		{
			// SingleOrDefault gives null when no row has username ann, which J11 uses after the
			// deletion, and throws if more than one row does.
			return backend.Get("/tables/Account").Children<JObject>().SingleOrDefault(a => (string)a["username"] == "ann");
		}

		/// <summary>Signs in as ann and opens My account from the side menu.</summary>
		private static Phone MyAccount(Backend backend)
		{
			var lPhone = Phone.SignedIn(backend.Url);
			lPhone.Menu("My account");
			lPhone.WaitFor("== MijnAccount");
			return lPhone;
		}

		private static void ToForgottenPassword(Phone phone)
		{
			phone.ToSignIn();
			phone.Tap("Forgotten your password?");
			phone.WaitFor("== PasswordChangePage");
		}

		[Fact]
		public void J07_AResetMailGoesToARegisteredAddressOrUsername()
		{
			using (var lBackend = new Backend())
			using (var lPhone = Phone.Start(lBackend.Url))
			{
				ToForgottenPassword(lPhone);
				foreach (string lInput in new[] { "ann@example.org", "ann" })
				{
					// After a successful send the entry is gone from the page (asserted below), so
					// the second round goes back to sign-in and reopens the page to get a fresh
					// entry.
					if (lInput == "ann")
					{
						lPhone.Tap("BACK TO SIGN IN");
						lPhone.Tap("Forgotten your password?");
						lPhone.WaitFor("== PasswordChangePage");
					}
					lPhone.Type("[entry: Username or e-mail address]", lInput);
					lPhone.Tap("SEND");
					lPhone.WaitFor("We have sent you an e-mail with a link to choose a new password.");
					Assert.DoesNotContain("[entry: Username or e-mail address]", lPhone.Screen);
				}
				// Both inputs lead to the same account, so the log must hold exactly two reset
				// lines for ann, one for the address and one for the username; the parentheses are
				// escaped because the pattern is a regex.
				Assert.Equal(2, Regex.Matches(lBackend.Log, @"reset mail to ann@example.org for ann \(account acc_ann, language en\)").Count);
			}
		}

		[Fact]
		public void J07_UnknownOrNoAddressOrNoBackendIsRefused()
		{
			using (var lBackend = new Backend())
			using (var lPhone = Phone.Start(lBackend.Url))
			{
				ToForgottenPassword(lPhone);
				// Sending with an empty entry must give the missing-address alert before any
				// lookup is made.
				lPhone.Tap("SEND");
				lPhone.WaitFor("[alert] Please enter your e-mail address.", 5);
				lPhone.Do("ok");
				// Each case pairs an unknown input with the word the alert is expected to use for
				// it: a plain name is refused as a username and a value with @ as an e-mail
				// address.
				foreach (string[] lCase in new[] { new[] { "nobody", "username" }, new[] { "nobody@example.org", "e-mail address" } })
				{
					lPhone.Type("[entry: Username or e-mail address]", lCase[0]);
					lPhone.Tap("SEND");
					lPhone.WaitFor("[alert] This " + lCase[1] + " is not available.", 5);
					lPhone.Do("ok");
				}
				// None of the refused inputs may have reached the backend's mail step.
				Assert.DoesNotContain("reset mail", lBackend.Log);

				// Without the backend the request fails, and the page says so.
				lBackend.Dispose();
				lPhone.Type("[entry: Username or e-mail address]", "ann@example.org");
				lPhone.Tap("SEND");
				lPhone.WaitFor("[alert] Error | Something went wrong. Please try again.", 10);
				lPhone.Do("ok");
				// The entry still being shown proves the page stayed in its input state, unlike
				// the success path, where the entry disappears.
				Assert.Contains("[entry: Username or e-mail address]", lPhone.Screen);
			}
		}

		[Fact]
		public void J09_SaveStoresTheAnswersAndLanguageAndCloseRestoresIt()
		{
			using (var lBackend = new Backend())
			using (var lPhone = MyAccount(lBackend))
			{
				// A language tap changes the page's texts at once, but Fermer (Close) discards the
				// change, so MainPage comes back in English.
				lPhone.Tap("Français");
				Assert.Contains("Fumez-vous ?", lPhone.Screen);
				lPhone.Tap("Fermer");
				lPhone.WaitFor("== MainPage");
				Assert.Contains("Top tips", lPhone.Screen);

				lPhone.Menu("My account");
				lPhone.WaitFor("== MijnAccount");
				lPhone.Tap("Deutsch");
				// The index picks the first or second "Ja" on the screen, which are the smoker and
				// drinker answers checked in the preferences below.
				lPhone.Tap("Ja", 0);
				lPhone.Tap("Ja", 1);
				lPhone.Tap("Speichern");
				lPhone.WaitFor("== MainPage");
				Assert.Contains("[toast] success | Deine Einstellungen wurden gespeichert.", lPhone.Screen);
				Assert.Contains("Top-Tipps", lPhone.Screen);

				// The preferences are one string of key=value; pairs, so each pair is checked as a
				// substring and their order does not matter.
				string lPreferences = (string)Ann(lBackend)["preferences"];
				Assert.Contains("pfk_smokereu=register.option.yes;", lPreferences);
				Assert.Contains("pfk_drinkereu=register.option.yes;", lPreferences);
				Assert.Contains("pfk_languageeu=de;", lPreferences);
			}
		}

		[Fact]
		public void J10_J12_ChangePasswordThenSignOutAndInWithTheNewOne()
		{
			using (var lBackend = new Backend())
			using (var lPhone = MyAccount(lBackend))
			{
				// The first round uses a wrong current password and must be refused with an alert
				// while staying on the page; the second round uses the right one and saves, which
				// leads to MainPage.
				foreach (string lCurrent in new[] { "wrongpass1", "welcome123" })
				{
					lPhone.Type("[entry: Current password]", lCurrent);
					lPhone.Type("[entry: New password]", "newsecret1");
					lPhone.Type("[entry: Repeat new password]", "newsecret1");
					lPhone.Tap("Save");
					if (lCurrent == "wrongpass1")
					{
						lPhone.WaitFor("[alert] Change password | Sign-in failed: check", 5);
						lPhone.Do("ok");
					}
				}
				lPhone.WaitFor("== MainPage");

				lPhone.Menu("Sign out");
				lPhone.ToSignIn();
				lPhone.Type("[entry: Username or e-mail address]", "ann");
				lPhone.Type("[entry: Password]", "welcome123");
				lPhone.Tap("SIGN IN");
				// After the change the old password has to fail, and only the new one signs in.
				lPhone.WaitFor("[alert] Sign-in failed: check", 10);
				lPhone.Do("ok");
				lPhone.SignIn("ann", "newsecret1");
			}
		}

		[Fact]
		public void J10_ANewPasswordIsNotTakenAsSavedWhenTheBackendIsGone()
		{
			using (var lBackend = new Backend())
			using (var lPhone = MyAccount(lBackend))
			{
				// The backend is stopped before Save, so the request fails; the page must show the
				// same sign-in failure as for a wrong password and must stay on MijnAccount.
				lBackend.Dispose();
				lPhone.Type("[entry: Current password]", "welcome123");
				lPhone.Type("[entry: New password]", "newsecret1");
				lPhone.Type("[entry: Repeat new password]", "newsecret1");
				lPhone.Tap("Save");
				lPhone.WaitFor("[alert] Change password | Sign-in failed: check", 5);
				lPhone.Do("ok");
				Assert.StartsWith("== MijnAccount", lPhone.Screen);
			}
		}

		[Fact]
		public void J11_DeleteAccountNeedsThePassword()
		{
			using (var lBackend = new Backend())
			using (var lPhone = MyAccount(lBackend))
			{
				// Deleting needs a confirmation and then a password prompt; a wrong password
				// leaves the account in place, and the second round deletes it.
				foreach (string lPassword in new[] { "wrongpass1", "welcome123" })
				{
					lPhone.Tap("Delete my account");
					lPhone.WaitFor("[alert] Delete account | Your account and all your data will be deleted. Continue?", 5);
					lPhone.Do("ok");
					lPhone.WaitFor("[prompt] Delete account", 5);
					lPhone.Do("answer " + lPassword);
					if (lPassword == "wrongpass1")
					{
						lPhone.WaitFor("[alert] Delete account | Sign-in failed", 5);
						lPhone.Do("ok");
						Assert.NotNull(Ann(lBackend));
					}
				}
				lPhone.WaitFor("[alert] Delete account | The account of ann@example.org has been deleted.", 5);
				Assert.Null(Ann(lBackend));
				lPhone.Do("ok");
				lPhone.WaitFor("== LanguagePage");
			}
		}

		[Fact]
		public void J12_AfterSignOutAStartDoesNotSignIn()
		{
			using (var lBackend = new Backend())
			{
				// The same data folder is passed to both starts, so the second start sees the
				// settings the first one left behind.
				string lData = System.IO.Directory.CreateTempSubdirectory("meldara-phone").FullName;
				using (var lPhone = Phone.Start(lBackend.Url, lData))
				{
					lPhone.ToSignIn();
					lPhone.SignIn("ann", "welcome123");
					// The pages of the signed-in account still hear the language change that follows.
					lPhone.Menu("My account");
					lPhone.WaitFor("== MijnAccount");
					lPhone.Tap("Close");
					lPhone.WaitFor("== MainPage");
					lPhone.Menu("Sign out");
					lPhone.WaitFor("== LanguagePage");
					lPhone.Tap("[img flagfr.png]");
					Assert.Contains("Choisissez votre langue", lPhone.Screen);
				}
				// The second start must stay on LanguagePage even after a wait, which shows that
				// sign-out cleared whatever made a start sign in by itself.
				using (var lPhone = Phone.Start(lBackend.Url, lData))
				{
					lPhone.WaitFor("== LanguagePage");
					lPhone.Do("wait 2");
					Assert.StartsWith("== LanguagePage", lPhone.Screen);
				}
				System.IO.Directory.Delete(lData, true);
			}
		}
	}
}
