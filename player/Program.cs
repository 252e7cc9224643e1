// The start: `dotnet run --project player -- [--data DIR] [COMMAND-FILE]` runs the game and reads
// commands (from the file, else stdin), one a line; see README.md.
using System;
using System.Globalization;
using System.IO;

namespace Zenletia.Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = null, script = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data") data = args[++i];
				else script = args[i];
			}
			using (Host host = new Host(data))
			{
				host.LogWritten += line => Console.Error.WriteLine(line);
				TextReader input = script == null ? Console.In : new StreamReader(script);
				string line;
				while ((line = input.ReadLine()) != null)
				{
					string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (words.Length == 0 || words[0].StartsWith("#")) continue;
					switch (words[0])
					{
						case "wait":
							host.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
							break;
						default:
							Console.Error.WriteLine("unknown command: " + line);
							break;
					}
				}
				UnityEngine.Engine.Quit();
			}
			return 0;
		}
	}
}
