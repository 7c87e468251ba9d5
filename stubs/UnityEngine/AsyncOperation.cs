// Stand-in for Unity's UnityEngine.AsyncOperation: a load that finishes on a later frame.
namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}
