// Stands in for the uniSWF events (pumpkin.events): the frame-script callback and its event.
namespace pumpkin.events
{
	public delegate void EventCallback(CEvent e);

	public class CEvent
	{
		public object currentTarget { get; }
		internal CEvent(object target) { currentTarget = target; }
	}
}
