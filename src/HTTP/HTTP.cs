/*
 * Declares a no-argument callback type and a three-state enum for request progress.
 */
namespace HTTP
{
	public delegate void ContentsChangedDelegate();

	public enum RequestState
	{
		Waiting,
		Reading,
		Done
	}
}
