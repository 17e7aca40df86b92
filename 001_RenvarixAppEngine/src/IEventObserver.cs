/*
 * Receives the AEEvent notifications a dispatcher delivers to registered observers.
 */
namespace Renvarix.AppEngine
{
	public interface IEventObserver
	{
		void notifyEvent (AEEvent evt);
	}
}
