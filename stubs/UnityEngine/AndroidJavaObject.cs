// Stand-in for Unity's UnityEngine.AndroidJavaObject: a Java object on Android. There is no Java here: calls do
// nothing and never throw; a call asking for a Java object gets a stand-in one, any other answer is the default.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>(methodName);
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>(methodName);
        }

        static ReturnType Answer<ReturnType>(string methodName)
        {
            return typeof(ReturnType) == typeof(AndroidJavaObject) ? (ReturnType)(object)new AndroidJavaObject(methodName) : default(ReturnType);
        }

        public void Dispose()
        {
        }
    }
}
