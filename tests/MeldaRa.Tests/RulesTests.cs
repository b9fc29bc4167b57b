/*
 * Tests app helpers in process, with neither backend nor launcher; the constructor calls
 * Platform.EnsureForms, which initialises Xamarin.Forms only the first time. Covered are format
 * markers turned into spans, the string lookup and its fallback, the RxStateList rules for Goto,
 * Request and Next and its timer, RxConversion helpers, and the image cache reader.
 */
using System.Collections.Generic;
using System.Linq;
using BelmeTix;
using Xamarin.Forms;
using Xunit;

namespace MeldaRa.Tests
{
	/// <summary>Rules the jobs rest on that need no backend: texts, the state machine, conversions.</summary>
	public class RulesTests
	{
		public RulesTests()
		{
			Platform.EnsureForms();
		}

		[Fact]
		public void FormatMarkersBecomeLinkAndBoldSpans()
		{
			var lLabel = new Label { Text = "Tap #a#here#!a# or #b#now#!b#.", TextColor = Color.Black, FontFamily = "Thin" };
			Color lLink = Color.Red;

			// #a#..#!a# becomes a span in the link colour and #b#..#!b# a span in the thick font.
			// The call returns true when it found markers and false for plain text.
			Assert.True(Strings.ConvertToFormatText(lLabel, lLink));

			// Empty spans are dropped first, so the check does not rest on how many empty spans
			// the split leaves.
			var lSpans = lLabel.FormattedText.Spans.Where(s => s.Text != "").ToList();
			Assert.Equal(new[] { "Tap ", "here", " or ", "now", "." }, lSpans.Select(s => s.Text));
			Assert.Equal(lLink, lSpans[1].ForegroundColor);
			Assert.Equal(Color.Black, lSpans[2].ForegroundColor);
			Assert.Equal(RxFonts.FontnameThick, lSpans[3].FontFamily);
			Assert.False(Strings.ConvertToFormatText(new Label { Text = "plain" }, lLink));
		}

		[Fact]
		public void UnknownKeysFallBackToTheKey()
		{
			Assert.Equal("no.such.key", Strings.Get("no.such.key"));
			Assert.Null(Strings.Get(null));
			Assert.Equal(Strings.Get("Registreren"), Strings.Registreren);
		}

		[Fact]
		public void StateListGotoRequestAndNext()
		{
			Assert.False(new RxStateList("empty").Next());
			var lRuns = new List<string>();
			var lStates = new RxStateList("test");
			foreach (string lName in new[] { "A", "B", "C" })
				lStates.Add(RxState.UPDATE, lName, (s, t) => { lRuns.Add(s.mNameStr); return 0; });

			// Goto switches at once; a missing name makes both Goto and Request return false.
			Assert.True(lStates.Goto("B"));
			Assert.Equal("B", lStates.GetCurrentState());
			// Request only queues the state: B stays current until Update switches to A and runs
			// A's handler. Goto and Next run no handler, so lRuns ends as just "A".
			Assert.True(lStates.Request("A"));
			Assert.Equal("B", lStates.GetCurrentState());
			lStates.Update(0);
			Assert.Equal("A", lStates.GetCurrentState());
			// From A, Next moves to B, the following entry in the order of Add.
			Assert.True(lStates.Next());
			Assert.Equal("B", lStates.GetCurrentState());
			Assert.False(lStates.Goto("missing"));
			Assert.False(lStates.Request("missing"));
			Assert.Equal(new[] { "A" }, lRuns);
		}

		[Fact]
		public void StateListStartAfterStopKeepsTheTimerRunning()
		{
			int lTicks = 0;
			var lStates = new RxStateList("timer");
			lStates.Add(RxState.UPDATE, "T", (s, t) => { lTicks++; return 0; });
			lStates.Goto("T");
			// Start, Stop, Start again must leave the timer running and ticking over 200 ms of the
			// main looper; a final Stop and 50 ms more end it.
			lStates.Start(10);
			lStates.Stop();
			lStates.Start(10);
			Android.OS.Looper.MainLooper.RunFor(System.TimeSpan.FromMilliseconds(200));
			Assert.True(lStates.IsRunning());
			Assert.True(lTicks > 0);
			lStates.Stop();
			Android.OS.Looper.MainLooper.RunFor(System.TimeSpan.FromMilliseconds(50));
			Assert.False(lStates.IsRunning());
		}

		[Fact]
		public void Base64AndParameterHelpers()
		{
			string lEncoded = RxConversion.Base64Encode("jürgen@example.org");
			Assert.Equal("asO8cmdlbkBleGFtcGxlLm9yZw==", lEncoded);
			Assert.Equal("jürgen@example.org", RxConversion.Base64Decode(lEncoded));

			// Pairs split on ';' and at the first '=': keys are trimmed but "b" keeps " x=y" with
			// its leading space, and "junk", which has no '=', is dropped.
			var lParams = RxConversion.StringToParams("a=1; b = x=y;junk");
			Assert.Equal(new[] { "a", "b" }, lParams.Keys);
			Assert.Equal(" x=y", lParams["b"]);
			// The default 7 comes back when the value does not parse, as with " x=y", or when the
			// key is missing; the string overload parses in the given base, so ff in base 16 gives
			// 255.
			Assert.Equal(1, RxConversion.ExtractIntParam(lParams, "a", 7));
			Assert.Equal(7, RxConversion.ExtractIntParam(lParams, "b", 7));
			Assert.Equal(7, RxConversion.ExtractIntParam(lParams, "c", 7));
			Assert.Equal(255, RxConversion.ExtractIntParam("ff", 0, 16));

			// The digest comes back as lowercase hex.
			Assert.Equal("900150983cd24fb0d6963f7d28e17f72", RxConversion.GetMD5String("abc"));
			Assert.True(RxConversion.SimpleComputeSimilarityStrs("bdfghk", "lmnprs", 0.5f) > RxConversion.SimpleComputeSimilarityStrs("banana", "bandana", 0.5f));
		}

		[Fact]
		public void ACachedImageIsReadBack()
		{
			string lName = "meldara-test-" + System.Guid.NewGuid().ToString("N") + ".png";
			// The image is written to the Personal folder under a unique name for the reader to
			// find, and the finally block deletes it even when an assertion fails.
			string lPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), lName);
			System.IO.File.WriteAllBytes(lPath, new byte[] { 1, 2, 3 });
			try
			{
				var lReader = new RxWebImageReader(lName);
				Assert.NotNull(lReader.GetImageSourceFromCache());
				using (var lStream = lReader.GetStream())
					Assert.Equal(3, lStream.Length);
			}
			finally
			{
				System.IO.File.Delete(lPath);
			}
		}
	}
}
