// The host: does Unity's part for the game and no more. It gives the world its own data folder,
// registers TLog's output, holds the scene table, and steps the player loop on the commands of a
// user (Program.cs) or a test.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Zenletia.Support;

namespace Zenletia.Player
{
	public class Host : IDisposable
	{
		/// <summary>Every Debug message of the game, as "Type: text".</summary>
		public readonly List<string> Log = new List<string>();

		public string DataFolder { get; private set; }

		readonly bool ownFolder;

		public Host(string dataFolder = null)
		{
			ownFolder = dataFolder == null;
			DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "zenletia-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(DataFolder, "persistent"));
			Environment.SetEnvironmentVariable("UNITY_TEMPORARY_CACHE_PATH", Path.Combine(DataFolder, "cache"));
			Start();
		}

		void Start()
		{
			Engine.Reset();
			Application.logMessageReceived += OnLog;
			TLog.AddDebugLog();
		}

		void OnLog(string condition, string stackTrace, LogType type)
		{
			string line = type + ": " + condition;
			if (type == LogType.Exception) line += "\n" + stackTrace;
			Log.Add(line);
			LogWritten?.Invoke(line);
		}

		/// <summary>Raised for each log line (the player prints them).</summary>
		public event Action<string> LogWritten;

		/// <summary>The application quits and starts again on the same data.</summary>
		public void Restart()
		{
			Engine.Quit();
			Start();
		}

		/// <summary>Steps the player loop for the given seconds of game time.</summary>
		public void Wait(float seconds)
		{
			Engine.Run(seconds);
		}

		public void Dispose()
		{
			Engine.Reset();
			if (ownFolder)
			{
				try { Directory.Delete(DataFolder, true); }
				catch (IOException) { }
			}
		}
	}
}
