// The start: `dotnet run --project player -- [--server DIR] [--data DIR] [COMMAND-FILE]` serves the
// server folder, boots the game at the Intro scene and reads commands, one a line, from the file or
// else stdin (see README.md). The game's log goes to stderr, `screen` to stdout.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Zenletia.Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string server = null, data = null, script = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--server") server = args[++i];
				else if (args[i] == "--data") data = args[++i];
				else script = args[i];
			}
			using (Host host = new Host(server, data))
			{
				host.LogWritten += line => Console.Error.WriteLine(line);
				host.Boot();
				TextReader input = script == null ? Console.In : new StreamReader(script);
				string line;
				while (!Application.quitRequested && (line = input.ReadLine()) != null)
				{
					string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (words.Length == 0 || words[0].StartsWith("#")) continue;
					try
					{
						Run(host, words);
					}
					catch (ArgumentException e)
					{
						Console.Error.WriteLine(e.Message);
					}
				}
				Engine.Quit();
			}
			return 0;
		}

		/// <summary>Paths may hold spaces ("UI Root/..."): write them with '+' for each space.</summary>
		static string Path(string word)
		{
			return word.Replace('+', ' ');
		}

		static void Run(Host host, string[] words)
		{
			switch (words[0])
			{
				case "wait":
					host.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "click":
					host.Click(Path(words[1]));
					break;
				case "key":
					host.Key(words[1]);
					break;
				case "pause":
					host.Pause(true);
					break;
				case "resume":
					host.Pause(false);
					break;
				case "send":
					host.Send(Path(words[1]), words[2], words.Length > 3 ? words[3] : null);
					break;
				case "layer":
					host.Layer(words[1], words.Skip(2).ToArray());
					break;
				case "scene":
					host.LoadScene(words[1]);
					break;
				case "screen":
					Console.Write(host.Screen());
					break;
				default:
					throw new ArgumentException("unknown command: " + string.Join(" ", words));
			}
		}
	}
}
