// Stand-in for UnityEngine's AndroidJavaClass and AndroidJavaObject: only java.util.Locale's
// getDefault().getISO3Language() is answered, from the machine's culture (env LANG, LC_ALL);
// any other Java call throws, as off Android.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Holds a class name and, for a Locale, a .NET CultureInfo in place of a Java object; call
    /// arguments are ignored.
    /// </summary>
    public class AndroidJavaObject
    {
        readonly string className;
        readonly object value;

        internal AndroidJavaObject(string className, object value)
        {
            this.className = className;
            this.value = value;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (value is CultureInfo && methodName == "getISO3Language")
            {
                return (T)(object)((CultureInfo)value).ThreeLetterISOLanguageName;
            }
            throw new Exception("No Java method " + className + "." + methodName + " here");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == "java.util.Locale" && methodName == "getDefault")
            {
                return (T)(object)new AndroidJavaObject(className, CultureInfo.CurrentCulture);
            }
            throw new Exception("No Java method " + className + "." + methodName + " here");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, null)
        {
        }
    }
}
