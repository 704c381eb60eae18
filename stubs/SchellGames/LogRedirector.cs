// Stand-in for SchellGames.Framework.GameDebug.LogRedirector, which sent Unity's log to the debug console.
// Here every Debug.Log line already goes to standard output, so there is nothing left to redirect.
namespace SchellGames.Framework.GameDebug
{
	public class LogRedirector
	{
		public LogRedirector()
		{
		}
	}
}
