/*
 * Starts the app and checks that the splash animation ends and hands over to the language page
 * within four seconds, and that the German flag switches the page's texts at once.
 */
using Xunit;

namespace MeldaRa.Tests
{
	/// <summary>The bundled splash page and language files, through the app.</summary>
	[Collection("app")]
	public class ResourceTests
	{
		[Fact]
		public void SplashAnimateInLetsTheLanguagePageShowAndGermanTurnsItGerman()
		{
			using (var lBackend = new Backend())
			using (var lPhone = Phone.Start(lBackend.Url))
			{
				lPhone.WaitFor("== LanguagePage", 4);
				lPhone.WaitForLog("OnAnimateEnd:AnimateIn");
				Assert.Contains("Choose your language", lPhone.Screen);

				lPhone.Tap("[img flagde.png]");
				Assert.Contains("Wähle deine Sprache", lPhone.Screen);
				Assert.Contains("LOS GEHT'S", lPhone.Screen);
			}
		}
	}
}
