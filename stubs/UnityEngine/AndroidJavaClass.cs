// Stand-in for UnityEngine.AndroidJavaClass: there is no Java VM here, so a class cannot be reached.
using System;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        public AndroidJavaClass(string className)
        {
            throw new Exception("JNI: no Java VM to find class " + className);
        }

        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
    }
}
