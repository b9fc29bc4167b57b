using Xunit;

namespace MeldaRa.Tests
{
	/// <summary>Tests that run the app go one after another: each starts a phone and a backend of its own.</summary>
	[CollectionDefinition("app", DisableParallelization = true)]
	public class AppCollection
	{
	}
}
