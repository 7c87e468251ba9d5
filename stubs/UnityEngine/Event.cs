// Stand-in for Unity's UnityEngine.Event: the GUI event being handled; OnGUI runs once a frame, as the repaint.
namespace UnityEngine
{
    public class Event
    {
        public static Event current { get; } = new Event();

        public EventType type
        {
            get { return EventType.repaint; }
        }
    }
}
