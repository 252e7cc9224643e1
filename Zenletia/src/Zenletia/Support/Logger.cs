/*
 * Static logging front end over TLog. Debug output is written only when DebugUtil.enable is set,
 * while Warn, Error and Exception always pass through.
 */
using Zenletia;
using UnityEngine;

namespace Zenletia.Support
{
    public class Logger
    {
        #region 멤버 변수
        private static string _str = string.Empty;
        #endregion

        private static bool IsEnable
        {
            get
            {
                if (DebugUtil.enable)
                    return true;

                return false;
            }
        }

        public static void Debug(string msg)
        {
            if (IsEnable)
            {
                const int MAX_LOG_LENGTH = 10 * 1024;

                // Long messages go out in 10,240-character chunks; for example, 25,000 characters
                // give 10,240, 10,240 and 4,520.
                while (msg.Length > MAX_LOG_LENGTH)
                {
                    TLog.Log(msg.Substring(0, MAX_LOG_LENGTH));
                    msg = msg.Substring(MAX_LOG_LENGTH);
                }

                TLog.Log(msg);
            }
        }

        public static void Debug(params object[] args)
        {
            if (IsEnable)
            {
                // _str is a shared static buffer, reset on each call. Arguments are joined by
                // single spaces, and null is written as "null".
                _str = string.Empty;

                for (int i = 0; i < args.Length; i++)
                {
                    if (args[i] == null)
                    {
                        _str += "null";
                    }
                    else
                    {
                        _str += args[i].ToString();
                    }

                    if (i != args.Length - 1)
                    {
                        _str += " ";
                    }
                }

                // _str is a string, so this binds to the string overload instead of recursing into
                // this one.
                Debug(_str);
            }
        }

        public static void Warn(string msg)
        {
            TLog.LogWarning(msg);
        }

        public static void Error(string msg)
        {
            TLog.LogError(msg);
        }

        public static void Exception(System.Exception exception)
        {
            // ToString keeps the exception type, message and stack trace.
            TLog.LogException(exception.ToString(), null);
        }
    }
}
