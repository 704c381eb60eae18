/*
 * Contract giving a level count and drawing indexed level info into a container.
 */
using StemFramework.UI;

namespace StemFramework.ConstructGame
{
	public interface IGameLevelData
	{
		int GetLevelCount ();

		void DrawLevelInfo (PercentRect container, int index);
	}
}
