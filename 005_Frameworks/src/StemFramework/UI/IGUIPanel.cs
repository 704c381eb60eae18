/*
 * Panel contract: show, hide with optional disposal, and dispose.
 */
namespace StemFramework.UI
{
	public interface IGUIPanel
	{
		void Show ();

		void Hide (bool dispose);

		void Dispose ();
	}
}
