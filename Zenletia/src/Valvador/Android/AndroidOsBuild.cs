/*
 * Reads Android build version values through JNI, creating and disposing a Java class wrapper on
 * every call, so nothing is cached between calls.
 */
using UnityEngine;

namespace Valvador.Android
{
    public static class AndroidOsBuild
    {
        public static int SDK_INT
        {
            get
            {
                using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
                {
                    return version.GetStatic<int>("SDK_INT");
                }
            }
        }

        /// <summary>
        /// Returns the static int field of Build.VERSION_CODES with the given name, such as the
        /// "FROYO" that the keep-alive setup passes.
        /// </summary>
        public static int GetVersionCode(string version)
        {
            using (var codeClass = new AndroidJavaClass("android.os.Build$VERSION_CODES"))
            {
                return codeClass.GetStatic<int>(version);
            }
        }
    }
}
