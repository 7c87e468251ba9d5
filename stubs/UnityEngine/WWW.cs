// Stand-in for Unity's UnityEngine.WWW: a download; there is no web player here, so it fetches nothing.
namespace UnityEngine
{
    public class WWW
    {
        public WWW(string url)
        {
        }

        public byte[] bytes
        {
            get { return new byte[0]; }
        }

        public AudioClip audioClip
        {
            get { return null; }
        }
    }
}
