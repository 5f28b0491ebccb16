// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass (calls into Java through JNI): there
// is no Android here, so each call does nothing and returns the default value. A Java object asked
// for (GetStatic<AndroidJavaObject>, CallStatic<AndroidJavaObject>) is a new inert object rather
// than null, since the callers call methods on it straight away (AdsManager.ShowSplashAd,
// TTSettingView's rate button).
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return Nothing<T>();
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Nothing<T>();
        }

        public void Call(string methodName, params object[] args)
        {
        }

        private static T Nothing<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject("java.lang.Object");
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
