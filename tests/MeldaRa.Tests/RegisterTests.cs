/*
 * Drives the app's register page against a fresh backend: a full registration, each validation
 * message, and the terms toggle that gates the REGISTER button. Fill types the four entries by
 * their visible labels. Base64 prepares the inputs for the backend's userapi encoder so the stored
 * password can be compared.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MeldaRa.Tests
{
	/// <summary>J05-J06: register, with its checks, and the terms.</summary>
	[Collection("app")]
	public class RegisterTests
	{
		private static void Fill(Phone phone, string name, string email, string password, string repeat)
		{
			phone.Type("[entry: Username]", name);
			phone.Type("[entry: E-mail address]", email);
			phone.Type("[entry: Password]", password);
			phone.Type("[entry: Repeat password]", repeat);
		}

		private static string Base64(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		}

		[Fact]
		public void J05_RegisterStoresTheAccountWithItsAnswersAndSignsIn()
		{
			using (var lBackend = new Backend())
			using (var lPhone = Phone.Start(lBackend.Url))
			{
				lPhone.ToSignIn();
				lPhone.Tap("REGISTER");
				// A top-level domain of more than four letters is a valid address too.
				Fill(lPhone, "Carla", "carla@example.travel", "secret123", "secret123");
				// Only the first question is answered Yes, so the preferences hold
				// register.option.yes under pfk_smokereu and antwoord_later under pfk_drinkereu.
				lPhone.Tap("Yes");
				lPhone.Tap("I accept the terms of use");
				lPhone.Tap("REGISTER");
				lPhone.WaitFor("Welcome Carla");

				JObject lAccount = lBackend.Get("/tables/Account").Children<JObject>().Single(a => (string)a["username"] == "Carla");
				Assert.Equal("carla@example.travel", (string)lAccount["email"]);
				Assert.Contains("pfk_smokereu=register.option.yes;", (string)lAccount["preferences"]);
				Assert.Contains("pfk_drinkereu=antwoord_later;", (string)lAccount["preferences"]);
				// The stored password must match what userapi encodes from the Base64 of the
				// e-mail and of the password.
				string lEncoded = (string)lBackend.Get("/api/userapi?encodeStr=true&email=" + Base64("carla@example.travel") + "&p=" + Base64("secret123"))["value"];
				Assert.Equal(lEncoded, (string)lAccount["password"]);
			}
		}

		[Fact]
		public void J05_EachCheckShowsItsMessage()
		{
			using (var lBackend = new Backend())
			using (var lPhone = Phone.Start(lBackend.Url))
			{
				lPhone.ToSignIn();
				lPhone.Tap("REGISTER");
				// The terms are accepted once up front, so REGISTER stays enabled for every case.
				lPhone.Tap("I accept the terms of use");
				// Each row holds the username, e-mail, password, repeat and expected alert. The
				// first four alerts carry the "Error" title; the last two differ from ann's seeded
				// name and address only by case and carry no title.
				var lCases = new[]
				{
					new[] { "", "carla@example.org", "secret123", "secret123", "[alert] Error | Please enter a username." },
					new[] { "Carla", "carla-at-example", "secret123", "secret123", "[alert] Error | Please enter a valid e-mail address." },
					new[] { "Carla", "carla@example.org", "short", "short", "[alert] Error | The password must have at least 8 characters." },
					new[] { "Carla", "carla@example.org", "secret123", "secret124", "[alert] Error | The passwords do not match." },
					new[] { "ANN", "carla@example.org", "secret123", "secret123", "[alert] This username is not available." },
					new[] { "Carla", "Ann@example.org", "secret123", "secret123", "[alert] This e-mail address is not available." },
				};
				foreach (string[] lCase in lCases)
				{
					Fill(lPhone, lCase[0], lCase[1], lCase[2], lCase[3]);
					lPhone.Tap("REGISTER");
					// Each alert gets five seconds; "ok" dismisses it, and the next Fill types
					// over the same entries.
					lPhone.WaitFor(lCase[4], 5);
					lPhone.Do("ok");
				}
				// The seeded account stays the only row, so none of the cases registered.
				Assert.Single(lBackend.Get("/tables/Account"));
			}
		}

		[Fact]
		public void J06_TermsOpenAndCloseAndRegisterWaitsForTheirToggle()
		{
			using (var lBackend = new Backend())
			using (var lPhone = Phone.Start(lBackend.Url))
			{
				lPhone.ToSignIn();
				lPhone.Tap("REGISTER");
				Assert.Contains("REGISTER  (disabled)", lPhone.Screen);
				Fill(lPhone, "Carla", "carla@example.org", "secret123", "secret123");
				// With the terms unticked, REGISTER does nothing: no alert shows and the backend
				// log holds no getConfirmUsername request.
				lPhone.Tap("REGISTER");
				Assert.DoesNotContain("[alert]", lPhone.Screen);
				Assert.DoesNotContain("getConfirmUsername", lBackend.Log);

				lPhone.Tap("View the terms of use");
				lPhone.WaitFor("== PopupWebPage");
				lPhone.WaitFor("no medical advice");
				lPhone.Tap("Close");
				Assert.StartsWith("== RegistrerPage", lPhone.Screen);

				lPhone.Tap("I accept the terms of use");
				Assert.DoesNotContain("REGISTER  (disabled)", lPhone.Screen);
				Assert.Contains("[img CheckSelect.png]", lPhone.Screen);
			}
		}
	}
}
