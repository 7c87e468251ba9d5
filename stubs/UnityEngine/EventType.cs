// Stand-in for Unity's UnityEngine.EventType: kinds of GUI event (Unity's number for repaint).
namespace UnityEngine
{
    public enum EventType
    {
        repaint = 7
    }
}
