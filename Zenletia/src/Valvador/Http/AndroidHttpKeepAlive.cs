/*
 * Sets the JVM-wide http.keepAlive system property once, on first use, from the device's Android
 * API level, and exposes the result read-only to the HTTP request code. The static constructor
 * compares SDK_INT with the FROYO version code and routes the outcome through the private Enabled
 * setter. That setter writes the property only when the value changes.
 */
using System;
using Valvador.Android;
using Valvador.Log;
using UnityEngine;

namespace Valvador.Http
{
    public static class AndroidHttpKeepAlive
    {
        static bool enabled;

        static AndroidHttpKeepAlive()
        {
            // Starting at true makes the FROYO-or-later case a no-op in the setter, so the
            // property is only written when keep-alive must be turned off.
            enabled = true;

            try
            {
                if (AndroidOsBuild.SDK_INT >= AndroidOsBuild.GetVersionCode("FROYO"))
                {
                    Enabled = true;
                }
                else
                {
                    Enabled = false;
                }
            }
            catch (Exception e)
            {
                // If the version lookup fails, the failure is logged and keep-alive stays reported
                // as enabled.
                Valvador.Log.Logger.Exception(e);
            }
        }

        /// <summary>
        /// 是否开启Android Http Keepalive
        /// </summary>
        public static bool Enabled {
            get 
            {
                return enabled; 
            }
            private set 
            {
                if (value != enabled)
                {
                    // The field changes before the Java call, so a failed setProperty is only
                    // logged and Enabled still reports the new value.
                    enabled = value;
                    try
                    {
                        using (var system = new AndroidJavaClass("java.lang.System"))
                        {
                            // bool.ToString gives "True" or "False"; lowering it yields the "true"
                            // or "false" text stored in the Java property.
                            system.CallStatic("setProperty", "http.keepAlive", value.ToString().ToLower());
                        }
                    }
                    catch (Exception e)
                    {
                        Valvador.Log.Logger.Exception(e);
                    }
                }
            }
        }
    }

}
