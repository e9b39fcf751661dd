/*
 * Stand-in for the phone's Android activity behind AndroidJavaClass / AndroidJavaObject. The
 * activity's checkPermissionAndRun grants the storage permission and answers as the activity does:
 * it sends the message SaveImage to the object "Main Camera" (UnitySendMessage).
 */
using System;

namespace UnityEngine {
    public class AndroidJavaObject : IDisposable {
        public T GetStatic<T>(string fieldName) {
            return (T)(object)new AndroidJavaObject();
        }

        public void Call(string methodName) {
            if (methodName == "checkPermissionAndRun") GameObject.Find("Main Camera").SendMessage("SaveImage");
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) { }
    }
}
