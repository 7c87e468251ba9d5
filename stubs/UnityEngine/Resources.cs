// Stand-in for Unity's UnityEngine.Resources: there are no asset files, so Load finds nothing.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Object.Find(type);
        }
    }
}
