/*
 * Collects log messages in one shared builder and sends each finished string to every registered
 * ILog output. Nothing is logged until an output has been registered through AddDebugLog. The
 * public Log, Warning, Error and Exception calls all go through PrintLog, which joins its pieces,
 * or PrintLogFormat, which applies a format string. Both add the current stack trace for errors
 * before sending the text out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using Object = System.Object;

namespace Zenletia.Support {
	/// <summary>
	/// Output that receives the level and the final, fully built message text.
	/// </summary>
	internal interface ILog {
		void Log (LogType logType, string msg);
	}

	public static class TLog {
		private static bool isEditor = false;

		/// <summary>
		/// Registered outputs; while this list is empty, IsEnable is false and every print call
		/// returns at once.
		/// </summary>
		private static List<ILog> logs = new List<ILog> ();

		/// <summary>
		/// The string builder. We didn't do any defense for multitasks.
		/// </summary>
		private static StringBuilder sb = new StringBuilder ();

		private static bool IsEnable {
			get {
				return logs.Count != 0;
			}
		}

		/// <summary>
		/// Adds the engine's Debug log as an output, once; the program's start calls it.
		/// </summary>
		public static void AddDebugLog () {
			// The type check keeps repeated calls from registering a second output and doubling
			// each message.
			if (!logs.Exists (log => log is DebugLog))
				logs.Add (new DebugLog ());
		}

		private static void PrintLog (LogType logType, params string[] args) {
			if (!IsEnable)
				return;

			// Clearing the shared builder first drops text left over from the previous message.
			sb.Length = 0;

			if (args != null) {
				foreach (string item in args)
					sb.Append (item);
			}

			AppendStackTrace (logType, sb);

			string content = sb.ToString ();
			foreach (ILog item in logs) {
				item.Log (logType, content);
			}
		}

		private static void PrintLogFormat (LogType logType, string format, params string[] args) {
			if (!IsEnable)
				return;

			sb.Length = 0;
			sb.AppendFormat (format, args);
			AppendStackTrace (logType, sb);

			string content = sb.ToString ();
			foreach (ILog item in logs) {
				item.Log (logType, content);
			}
		}

		private static void AppendStackTrace (LogType logType, StringBuilder s) {
			// Only LogType.Error gets the captured trace; LogException takes its trace as an
			// argument instead.
			if (IsEnable && logType == LogType.Error) {
				s.AppendFormat ("\n\n{0}", StackTraceUtility.ExtractStackTrace ());
			}
		}

		public static void Log (params string[] args) {
			PrintLog (LogType.Log, args);
		}

		/// <summary>
		/// if the parameter is an object, should be convert to string first - value.ToString()
		/// </summary>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public static void LogFormat (string format, params string[] args) {
			PrintLogFormat (LogType.Log, format, args);
		}

		public static void LogWarning (params string[] args) {
			PrintLog (LogType.Warning, args);
		}

		public static void LogWarningFormat (string format, params string[] args) {
			PrintLogFormat (LogType.Warning, format, args);
		}

		public static void LogError (params string[] args) {
			PrintLog (LogType.Error, args);
		}

		public static void LogErrorFormat (string format, params string[] args) {
			PrintLogFormat (LogType.Error, format, args);
		}

		public static void LogException (string content, string stackTrace = null) {
			// A null stackTrace formats as empty, so LogException("boom") yields "boom" followed
			// by two newlines.
			PrintLogFormat (LogType.Exception, "{0}\n\n{1}", content, stackTrace);
		}
	}
}
