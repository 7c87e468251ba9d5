// Stand-in for Unity's UnityEngine.AndroidJavaClass: a Java class on Android, for static calls; does nothing here.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
