/*
 * Controls Android's process-wide HttpResponseCache through JNI; AndroidHttpRequest consults it to
 * decide whether caching can be used. On first use the static constructor adopts a cache that is
 * already installed, along with its size. Otherwise it installs one in the app's temporary cache
 * folder with the default size, logging a warning if that fails. The enabled field records whether
 * the last Install succeeded and is cleared by Close and Delete; a MaxSize change takes effect by
 * closing and reinstalling.
 */
using System;
using System.IO;
using Valvador;
using UnityEngine;

namespace Valvador.Http
{
    public static class AndroidHttpResponseCache
    {
        /// <summary>
        /// Default limit, 30 MiB or 31,457,280 bytes, used when no cache is installed yet.
        /// </summary>
        public static long HttpCacheSize = 30L * 1024 * 1024;
        public static string HttpCacheDirectory = Path.Combine(Application.temporaryCachePath, "http");

        static bool enabled;
        static long lastCacheSize = HttpCacheSize;

        static AndroidHttpResponseCache()
        {
            enabled = false;
            lastCacheSize = HttpCacheSize;

            // GetMaxSize returns 0 whenever the installed cache can't be read, so any positive
            // value means a cache is already in place.
            long currentSize = GetMaxSize();

            if (currentSize > 0)
            {
                enabled = true;
                lastCacheSize = currentSize;
            }
            else
            {
                try
                {
                    Install();
                }
                catch (Exception ex)
                {
                    Valvador.Log.Logger.Warning(ex.Message);
                }
            }
        }

        /// <summary>
        /// 是否开启Android Http Cache
        /// </summary>
        public static bool Enabled 
        {
            get 
            {
                return enabled; 
            }
            set 
            {
                // Install and Close set enabled themselves; their exceptions are not caught here,
                // unlike in the static constructor.
                if (value != enabled)
                {
                    if (value)
                    {
                        Install();
                    }
                    else
                    {
                        Close();
                    }
                }
            }
        }

        public static long MaxSize
        {
            get
            {
                return lastCacheSize;
            }
            set
            {
                if (value != lastCacheSize)
                {
                    // The new size is stored even while the cache is disabled and is used by the
                    // next Install; an enabled cache is reinstalled so the limit applies at once.
                    lastCacheSize = value;

                    if (Enabled)
                    {
                        Close();
                        Install();
                    }
                }
            }
        }

        public static long GetMaxSize()
        {
            using( AndroidJavaClass classCache = new AndroidJavaClass("android.net.http.HttpResponseCache") )
            {
                try
                {
                    using (AndroidJavaObject objCache = classCache.CallStatic<AndroidJavaObject>("getInstalled"))
                    {
                        return objCache.Call<long>("maxSize");
                    }
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public static void Install(string directory, long maxSize)
        {
            using (AndroidJavaObject file = new AndroidJavaObject("java.io.File", directory))
            {
                using (AndroidJavaClass classCache = new AndroidJavaClass("android.net.http.HttpResponseCache"))
                {
                    using (classCache.CallStatic<AndroidJavaObject>("install", file, maxSize))
                    {
                        // enabled is set only after install returns without throwing; the returned
                        // cache wrapper is released at once.
                        enabled = true;
                    }
                }
            }
        }

        public static void Install()
        {
            Install(HttpCacheDirectory, lastCacheSize);
        }

        public static void Close()
        {
            using (AndroidJavaClass classCache = new AndroidJavaClass("android.net.http.HttpResponseCache"))
            {
                classCache.CallStatic("close");
                enabled = false;
            }
        }

        public static void Delete()
        {
            using (AndroidJavaClass classCache = new AndroidJavaClass("android.net.http.HttpResponseCache"))
            {
                classCache.CallStatic("delete");
                // Delete also leaves the cache uninstalled, so the flag is cleared.
                enabled = false;
            }
        }
    }
}
