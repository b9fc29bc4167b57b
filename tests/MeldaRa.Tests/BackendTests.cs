/*
 * Exercises the test backend directly through its Get and Post helpers, with no app running. Each
 * test starts its own Backend and disposes it at the end. Posting to the Account table registers
 * when the body carries logincount -1 and signs in when it carries 1. The tests check the error
 * text, the fields returned and the row stored. The last test seeds sixty Buff rows and points the
 * app's data manager at this backend through MELDARA_BACKEND. It then checks that every row comes
 * back, in release order.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MeldaRa.Tests
{
	/// <summary>The register and sign-in rules of POST /tables/Account, and a table read in pages.</summary>
	public class BackendTests
	{
		/// <summary>
		/// The anonymous object becomes the JSON body, so the property name logincount goes out in
		/// lower case as written.
		/// </summary>
		private static object Account(string username, string email, string password, int loginCount)
		{
			return new { username, email, password, logincount = loginCount };
		}

		[Fact]
		public void RegistrationNeedsANewUsernameAndEmail()
		{
			using (var lBackend = new Backend())
			{
				JObject lCreated = lBackend.Post("/tables/Account", Account("Bob", "bob@example.org", "secret123", -1));
				Assert.False(lCreated.ContainsKey("error"));
				Assert.False(lCreated.ContainsKey("password"));
				Assert.DoesNotContain(".", (string)lCreated["id"]);

				Assert.Equal("username taken", (string)lBackend.Post("/tables/Account", Account("BOB", "other@example.org", "secret123", -1))["error"]);
				Assert.Equal("email taken", (string)lBackend.Post("/tables/Account", Account("bobby", "Bob@Example.org", "secret123", -1))["error"]);

				JObject lStored = (JObject)lBackend.Get("/tables/Account/" + lCreated["id"]);
				// The stored password must equal what the userapi encoder returns for the Base64
				// of the e-mail and the Base64 of the password, so the stored value depends on
				// both.
				JObject lEncoded = (JObject)lBackend.Get("/api/userapi?encodeStr=true&email=" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("bob@example.org")) + "&p=" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("secret123")));
				Assert.Equal((string)lEncoded["value"], (string)lStored["password"]);
			}
		}

		[Fact]
		public void SignInByUsernameInOtherCaseOrEmailWithTheRightPassword()
		{
			using (var lBackend = new Backend())
			{
				JObject lByName = lBackend.Post("/tables/Account", Account("ANN", null, "welcome123", 1));
				Assert.False(lByName.ContainsKey("error"));
				Assert.False(string.IsNullOrEmpty((string)lByName["token"]));
				// A sign-in as "ANN" answers with the stored name "ann", so the name lookup
				// ignores case.
				Assert.Equal("ann", (string)lByName["username"]);

				// The e-mail address goes in the username field and signs in as well.
				Assert.False(string.IsNullOrEmpty((string)lBackend.Post("/tables/Account", Account("ann@example.org", null, "welcome123", 1))["token"]));

				JObject lWrong = lBackend.Post("/tables/Account", Account("ann", null, "welcome124", 1));
				Assert.Equal("wrong username or password", (string)lWrong["error"]);
				Assert.False(lWrong.ContainsKey("token"));
				Assert.True(lBackend.Post("/tables/Account", Account("nobody", null, "welcome123", 1)).ContainsKey("error"));
			}
		}

		[Fact]
		public async Task ATableOfMoreThanFiftyRowsIsReadWhole()
		{
			using (var lBackend = new Backend())
			{
				// Counting the seeded rows first keeps the final total from resting on how many
				// the seed holds.
				int lSeeded = lBackend.Get("/tables/Buff").Count();
				for (int i = 0; i < 60; i++)
					lBackend.Post("/tables/Buff", new { buffid = 1000 + i, category = "ct_mental", releaseorder = 1000 + i, order = i, takesmoretime = false });

				// GetBuffsAsync reads its backend address from this variable, so it must be set
				// before the call; the seed plus sixty rows is the "more than fifty" of the test
				// name.
				Environment.SetEnvironmentVariable("MELDARA_BACKEND", lBackend.Url);
				var lBuffs = await AppDataManager.Manager.GetBuffsAsync("");

				Assert.Equal(lSeeded + 60, lBuffs.Count);
				// Only the added buffs, BuffId 1000 and up, are compared; their ReleaseOrder
				// values must come back as 1000 to 1059 in that order.
				Assert.Equal(Enumerable.Range(1000, 60), lBuffs.Values.Where(b => b.BuffId >= 1000).Select(b => b.ReleaseOrder));
			}
		}
	}
}
