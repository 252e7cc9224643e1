using System;
using Zenletia.Support;

namespace Valvador.Log
{
    /// <summary>
    /// The Valvador library's log, written through the game's TLog.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Logs the exception's type, message and stack trace.
        /// </summary>
        public static void Exception(Exception exception)
        {
            TLog.LogException(exception.ToString(), null);
        }

        public static void Warning(string message)
        {
            TLog.LogWarning(message);
        }
    }
}
