using System;
using System.IO;

namespace Zenletia.Tests
{
	/// <summary>A temp folder that a test fills with the server's answers; the host serves it.</summary>
	public class ServerData : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "zenletia-server-" + Guid.NewGuid().ToString("N"));

		public const string Login = "{\"result\": {\"securityCode\": \"sc-1\", \"user\": {\"mid\": \"guest-1\", \"activeWorld\": 1, \"activeStage\": 3, \"totalCoin\": 500, \"totalDiamond\": 10, \"totalHeart\": 5, \"recievePushMsg\": true}, \"events\": [], \"tutorials\": {}, \"bannerNotice\": [], \"fullNotice\": []}}";
		public const string World = "{\"result\": {\"clearGrades\": [3, 2], \"friendsLocations\": {}, \"stageSpecialGifts\": [], \"masterLocations\": []}}";

		/// <summary>The answer (or file) for a path such as "api/user/login2.json".</summary>
		public ServerData Write(string path, string content)
		{
			string file = Path.Combine(Folder, path);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, content);
			return this;
		}

		public void Dispose()
		{
			Directory.Delete(Folder, true);
		}
	}
}
