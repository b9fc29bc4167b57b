namespace BelmeTix
{
	/// <summary>
	/// Platform analytics service (Google Analytics on Android), used by RxStats.
	/// </summary>
	public interface IGAService
	{
		void Init (string TrackingId);
		void Track_App_Page (string PageNameToTrack);
		void Track_App_Event (string GAEventCategory, string EventToTrack);
		void Track_App_Exception (string ExceptionMessageToTrack, bool isFatalException);
	}
}
