using System;
using System.IO;
using Zenletia.Model;
using Zenletia.Player;
using Zenletia.Support;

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

		/// <summary>A host on this folder in the state a login leaves: the boot's singletons, the language source and the user (of Login when none is given).</summary>
		public Host SignedIn(User user = null)
		{
			Host host = new Host(Folder);
			MainController.instance.Initialize();
			LanguageSourceList.Instance.Refresh();
			LocalInfo.instance.SetUser(user ?? JsonAliasMapper.ToObject<ApiResponse>(Login).result.user);
			return host;
		}

		/// <summary>A first launch up to the game server login: agreement, guest login, its confirmation.</summary>
		public static void SignInAsGuest(Host host)
		{
			host.Boot();
			host.Wait(3);
			host.Click("UI Root/Layers/AgreementLayer(Clone)/Agree");
			host.Wait(1);
			host.Click("UI Root/ManualLoginLayer/GuestLogin");
			host.Wait(1);
			host.Click("UI Root/Layers/PopupLayer(Clone)/OK");
		}

		public void Dispose()
		{
			Directory.Delete(Folder, true);
		}
	}
}
