// Engine stand-in: AndroidJavaObject, which answers only the device clock (SystemClock.elapsedRealtime).
using System;

namespace UnityEngine
{
    /// <summary>
    /// There is no Java VM here. The one call the game makes, android.os.SystemClock.elapsedRealtime (milliseconds
    /// since the machine started), is answered from the system's tick count; any other call throws.
    /// </summary>
    public class AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == "android.os.SystemClock" && methodName == "elapsedRealtime" && (args == null || args.Length == 0))
            {
                return (T)Convert.ChangeType(Environment.TickCount64, typeof(T));
            }
            throw new Exception("AndroidJavaObject: " + className + "." + methodName + " is not available here (no Java VM).");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
