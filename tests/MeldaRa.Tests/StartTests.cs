/*
 * Starts the app offline against a local backend and checks that it stays on the init page with
 * the no-connection alert and requests no profiles, then goes online and expects the language
 * page.
 */
using Xunit;

namespace MeldaRa.Tests
{
	[Collection("app")]
	public class StartTests
	{
		[Fact]
		public void OfflineStartStaysOnTheSplashWithItsAlertUntilOnline()
		{
			using (var lBackend = new Backend())
			using (var lPhone = Phone.Start(lBackend.Url, offline: true))
			{
				Assert.StartsWith("== RxInitPage", lPhone.Screen);
				Assert.Contains("[alert] No internet connection. Please check your connection.", lPhone.Screen);
				Assert.DoesNotContain("GET /tables/Profiles", lBackend.Log);

				lPhone.Do("online");
				lPhone.WaitFor("== LanguagePage", 15);
				// Together with the offline check above, this shows the profiles request is made
				// only after going online.
				Assert.Contains("GET /tables/Profiles", lBackend.Log);
			}
		}
	}
}
