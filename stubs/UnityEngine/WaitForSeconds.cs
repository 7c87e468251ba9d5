// Stand-in for Unity's UnityEngine.WaitForSeconds: a coroutine yielding it goes on after that many seconds of Time.time.
namespace UnityEngine
{
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
