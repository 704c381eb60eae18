/*
 * Game contract: initialization and a return call, each taking a string.
 */
namespace StemFramework.ConstructGame
{
	public interface IConstructGame
	{
		void Initialize (string data);

		void ReturnToEcologyGame (string data);
	}
}
