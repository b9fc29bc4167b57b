namespace BelmeTix
{
	/// <summary>
	/// Platform service giving the base URL of the files bundled with the app, so relative paths in
	/// bundled pages resolve.
	/// </summary>
	public interface IBaseUrl
	{
		string Get ();
	}
}
