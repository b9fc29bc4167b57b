using Xunit;

namespace MeldaRa.Tests
{
	[Collection("app")]
	public class StartTests
	{
		[Fact]
		public void TheLauncherStartsTheAppOnItsSplashPage()
		{
			using (var lPhone = Phone.Start())
				Assert.StartsWith("== RxInitPage", lPhone.Screen);
		}

		[Fact]
		public void OfflineStartShowsTheNoInternetAlert()
		{
			using (var lPhone = Phone.Start(offline: true))
			{
				Assert.Contains("[alert] dashboard.error.nointernet", lPhone.Screen);
				Assert.StartsWith("== RxInitPage", lPhone.Screen);
			}
		}
	}
}
