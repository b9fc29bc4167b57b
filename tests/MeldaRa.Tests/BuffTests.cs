/*
 * Drives the app through the Phone launcher against a fresh backend, signed in as ann, to check
 * the buff of the day and everything that follows from completing it. When earlier history
 * matters, UserBuff or UserTrophy rows are posted before the phone starts, so the app reads them
 * at sign-in. After each action the test checks the screen text and ann's rows in the backend
 * tables. The "app" collection runs these tests one at a time.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MeldaRa.Tests
{
	/// <summary>J13-J17, J20-J23: the buff of the day and what follows from it, progress, trophies, timeline, news.</summary>
	[Collection("app")]
	public class BuffTests
	{
		/// <summary>Signs in as ann and opens the buff of the day (tab 1).</summary>
		private static Phone BuffOfTheDay(Backend backend)
		{
			// SignedIn returns on the main page; "Got it" closes the icon legend shown at start,
			// and the home icon opens the buff tab.
			var lPhone = Phone.SignedIn(backend.Url);
			lPhone.Tap("Got it");
			lPhone.Tap("[img ichomeselected2]");
			lPhone.WaitFor("Today's brain buff");
			return lPhone;
		}

		private static JObject[] Rows(Backend backend, string table)
		{
			// Only ann's rows (accountid acc_ann) are kept, so rows of other accounts in the seed
			// do not change the counts.
			return backend.Get("/tables/" + table).Children<JObject>().Where(r => (string)r["accountid"] == "acc_ann").ToArray();
		}

		/// <summary>Marks the buff of the day done and waits for the share overlay.</summary>
		private static void Done(Phone phone)
		{
			phone.Tap("Done");
			phone.WaitFor("Well done ann!");
		}

		[Fact]
		public void J13_TheBuffShowsWithItsPages()
		{
			using (var lBackend = new Backend())
			using (var lPhone = BuffOfTheDay(lBackend))
			{
				lPhone.WaitFor("Take a ten minute walk");
				Assert.Contains("PHYSICAL", lPhone.Screen);
				Assert.Contains("Walk briskly for ten minutes", lPhone.Screen);
				// Each pair is the text to tap and the text the popup must show; after Close the
				// test waits for the main page so the next tap finds its line again.
				foreach (var lPage in new[] { new[] { "Read more", "Why brain buffs work" }, new[] { "Health information", "Start gently and build up slowly." }, new[] { "Take a ten minute walk", "A healthy brain" } })
				{
					lPhone.Tap(lPage[0]);
					lPhone.WaitFor("== PopupWebPage");
					lPhone.WaitFor(lPage[1]);
					lPhone.Tap("Close");
					lPhone.WaitFor("== MainPage");
				}
			}
		}

		[Fact]
		public void J14_DoneCompletesTheBuffSavesTheFirstTrophyAndShowsTheNext()
		{
			using (var lBackend = new Backend())
			using (var lPhone = BuffOfTheDay(lBackend))
			{
				Done(lPhone);
				// After Done the next buff, "Call a friend", shows together with the first trophy.
				lPhone.WaitFor("Call a friend");
				Assert.Contains("[img ctnewbie]", lPhone.Screen);
				Assert.Contains("Newcomer", lPhone.Screen);
				Assert.Contains("You completed your first brain buff.", lPhone.Screen);

				// The completion is stored as a UserBuff row for buff001 with completed true, next
				// to exactly one trophy row, ctnewbie.
				Assert.Contains(Rows(lBackend, "UserBuff"), b => (string)b["buffid"] == "buff001" && (bool)b["completed"]);
				Assert.Equal("ctnewbie", (string)Rows(lBackend, "UserTrophy").Single()["title"]);
			}
		}

		[Fact]
		public void J14_ATrophyAlreadyHeldIsNotAwardedAgain()
		{
			using (var lBackend = new Backend())
			{
				// Ann did a physical and a social buff before and holds the social starter trophy.
				foreach (string[] lBuff in new[] { new[] { "buff006", "ct_physical" }, new[] { "buff007", "ct_social" } })
					lBackend.Post("/tables/UserBuff", new { accountid = "acc_ann", buffid = lBuff[0], research = "", Category = lBuff[1], completed = true, passed = false, iscustom = false, bufforder = 2, startdate = "2026-01-01T09:00:00Z", completiondate = "2026-01-01T10:00:00Z", feedback = "" });
				// The held trophy is posted before the phone starts, so it is already known at
				// sign-in.
				lBackend.Post("/tables/UserTrophy", new { accountid = "acc_ann", trophyid = "tr_social2", research = "", title = "ctsocial2", date = "2026-01-01T10:00:00Z" });
				using (var lPhone = BuffOfTheDay(lBackend))
				{
					// With this history the buff of the day is a social one.
					Assert.Contains("SOCIAL", lPhone.Screen);
					Done(lPhone);
					// Neither does the overlay name the social trophy nor does a second trophy row
					// appear: the seeded one stays the only one.
					Assert.DoesNotContain("Social starter", lPhone.Screen);
					Assert.Single(Rows(lBackend, "UserTrophy"));
				}
			}
		}

		[Fact]
		public void J15_ShareOpensTwitterAndFacebookAndNoThanksCloses()
		{
			using (var lBackend = new Backend())
			using (var lPhone = BuffOfTheDay(lBackend))
			{
				Done(lPhone);
				lPhone.Tap("[img share_icons_twitter.png]");
				// The Twitter intent URL shows in the popup header; its text parameter is
				// form-encoded, with plus signs for spaces.
				lPhone.WaitFor("== PopupWebPage \"https://twitter.com/intent/tweet?");
				Assert.Contains("text=I+just+completed+a+brain+buff+with+MeldaRa", lPhone.Screen);
				lPhone.Tap("Close");
				// The home icon brings back the buff, so Done can be tapped again for the next
				// share case.
				lPhone.Tap("[img ichomeselected2]");

				Done(lPhone);
				lPhone.Tap("[img share_icons_facebook.png]");
				lPhone.WaitFor("== PopupWebPage \"https://www.facebook.com/dialog/share_open_graph?");
				lPhone.Tap("Close");
				lPhone.Tap("[img ichomeselected2]");

				Done(lPhone);
				lPhone.Tap("No thanks");
				Assert.DoesNotContain("Well done ann!", lPhone.Screen);
			}
		}

		[Fact]
		public void J16_TryAnotherTakesTheBuffFromTheChosenCategoryNotACompletedOne()
		{
			using (var lBackend = new Backend())
			{
				// Ann did all twenty mental buffs before (the mental buffs are every fifth, from buff003).
				for (int i = 0; i < 20; i++)
					lBackend.Post("/tables/UserBuff", new { accountid = "acc_ann", buffid = string.Format("buff{0:000}", 3 + 5 * i), research = "", Category = "ct_mental", completed = true, passed = false, iscustom = false, bufforder = i + 1, startdate = "2026-01-01T09:00:00Z", completiondate = "2026-01-01T10:00:00Z", feedback = "" });
				using (var lPhone = BuffOfTheDay(lBackend))
				{
					lPhone.Tap("Try another");
					lPhone.WaitFor("Select a category");
					// The phone marks a disabled button with "(disabled)", so the fully done
					// category cannot be chosen.
					Assert.Contains("Mental completed  (disabled)", lPhone.Screen);
					lPhone.Tap("Attitude");
					lPhone.WaitFor("ATTITUDE");
					// The new buff then comes from Attitude, not from the completed Mental list.
					Assert.Contains("Note three good things", lPhone.Screen);
				}
			}
		}

		[Fact]
		public void J14_J16_WithoutTheBackendDoneAndAChoiceFailAndCanBeTriedAgain()
		{
			using (var lBackend = new Backend())
			using (var lPhone = BuffOfTheDay(lBackend))
			{
				// Stopping the backend while the phone runs makes every later request fail.
				lBackend.Dispose();
				// Done and Social are each tapped twice, so each failing method must show up twice
				// in the log, once per try.
				lPhone.Tap("Done");
				lPhone.Tap("Done");
				Assert.DoesNotContain("Well done ann!", lPhone.Screen);
				lPhone.Tap("Try another");
				lPhone.WaitFor("Select a category");
				lPhone.Tap("Social");
				lPhone.Tap("Social");
				foreach (string lFailure in new[] { "MainPageBrainBuff.Done", "SelectOwnBuff.CreateNewBuff" })
				{
					// The log fills from standard error as the app writes it, so it is polled up
					// to 50 times 100 ms, five seconds in all.
					for (int i = 0; i < 50 && Regex.Matches(lPhone.Log, lFailure).Count < 2; i++)
						System.Threading.Thread.Sleep(100);
					Assert.Equal(2, Regex.Matches(lPhone.Log, lFailure).Count);
				}
			}
		}

		[Fact]
		public void J17_DoMyOwnCountsAsACompletion()
		{
			using (var lBackend = new Backend())
			using (var lPhone = BuffOfTheDay(lBackend))
			{
				lPhone.Tap("I'll do my own");
				lPhone.WaitFor("Do your own brain buff, ann");
				// skip 1 takes the second line showing this text, the button on the do-your-own
				// page.
				lPhone.Tap("I'll do my own", 1);
				lPhone.WaitFor("Well done ann!");
				Assert.Contains("Call a friend", lPhone.Screen);
				// The custom completion is stored against buff001 with iscustom true.
				Assert.Contains(Rows(lBackend, "UserBuff"), b => (string)b["buffid"] == "buff001" && (bool)b["completed"] && (bool)b["iscustom"]);
			}
		}

		[Fact]
		public void J20_J21_J22_ACompletionShowsInProgressTrophiesAndTimeline()
		{
			using (var lBackend = new Backend())
			using (var lPhone = BuffOfTheDay(lBackend))
			{
				Done(lPhone);
				lPhone.Tap("No thanks");
				lPhone.Tap("Physical");
				lPhone.WaitFor("Your physical brain buffs");
				// A single completed physical buff shows as 5% in the progress view.
				Assert.Contains("5% /", lPhone.Screen);

				lPhone.Tap("[img ictrophy]");
				lPhone.WaitFor("Newcomer");
				// The text from the Newcomer image onward is cut at its title; no "(dimmed)" mark
				// between the two means the earned trophy is not dimmed, while Master still is.
				string lNewcomer = lPhone.Screen.Substring(lPhone.Screen.IndexOf("[img ctnewbie]"));
				Assert.DoesNotContain("(dimmed)", lNewcomer.Substring(0, lNewcomer.IndexOf("Newcomer")));
				Assert.Contains("Master  (dimmed)", lPhone.Screen);

				lPhone.Tap("[img ictimeline]");
				lPhone.WaitFor("Physical brain buff completed");
				string lTimeline = lPhone.Screen;
				// The timeline lists the completion above the trophy.
				Assert.True(lTimeline.IndexOf("Physical brain buff completed") < lTimeline.IndexOf("Trophy earned"));
				Assert.Contains("Take a ten minute walk", lTimeline);
				// The timeline log message joins the category, a number and the buff id with dots.
				Assert.Contains(Rows(lBackend, "Userlog"), l => (string)l["type"] == "timeline" && (string)l["action"] == "buffcomplete" && (string)l["message"] == "ct_physical.1.buff001");
			}
		}

		[Fact]
		public void J23_NewsOfTheLastSixMonthsNewestFirstAndItsLink()
		{
			using (var lBackend = new Backend())
			using (var lPhone = Phone.SignedIn(lBackend.Url))
			{
				lPhone.Tap("Got it");
				lPhone.Tap("[img icnews]");
				lPhone.WaitFor("New brain buffs every week");
				string lNews = lPhone.Screen;
				// Newest first: the three items must show in this order, while "Old news" and the
				// German item must not show at all.
				Assert.True(lNews.IndexOf("New brain buffs every week") < lNews.IndexOf("Tips for better sleep"));
				Assert.True(lNews.IndexOf("Tips for better sleep") < lNews.IndexOf("MeldaRa turns one"));
				Assert.DoesNotContain("Old news", lNews);
				Assert.DoesNotContain("Jede Woche", lNews);

				lPhone.Tap("New brain buffs every week");
				// Tapping an item opens its full text.
				lPhone.WaitFor("Every Monday a new brain buff is added to each category.");
			}
		}
	}
}
