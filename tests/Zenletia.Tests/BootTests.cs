/*
 * Boot-flow tests run the game in a Host whose server answers come from a ServerData folder: one
 * file per request path with .json added, while the recorded requests carry the bare path. Each
 * test writes its answers first. It then drives the host by clicks, waits in seconds and scene
 * loads, and checks the active scene, labels, PlayerPrefs and the requests the server saw.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenletia.Player;
using Zenletia.Support;

namespace Zenletia.Tests
{
	public class BootTests
	{
		static string ActiveScene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

		[Fact]
		public void FirstLaunchAsAGuestDownloadsABundleAndReachesTheWorld()
		{
			using (ServerData server = new ServerData())
			{
				string bundle = Path.Combine(server.Folder, "bundles", "data.zip");
				Directory.CreateDirectory(Path.GetDirectoryName(bundle));
				string shipped = Path.Combine(System.AppContext.BaseDirectory, "Assets", "Bundles", "data");
				ZipFile.CreateFromDirectory(shipped, bundle);
				// The size announced to the game is the sum of the unpacked files, not the zip's
				// length. The Bundle helper of the intro tests does the same for .zip names.
				long size = Directory.GetFiles(shipped).Sum(f => new FileInfo(f).Length);
				// Lists one bundle, data, fetched as bundles/data.zip in two progress units. Its
				// hash v2 reappears in PlayerPrefs as AssetBundleHash.data once the download has
				// gone through.
				server.Write("api/service/check.json", "{\"result\": {\"assetBundleDownloadUrlBase\": \"bundles/\", \"assetBundleInfos\": [{\"bundleName\": \"data\", \"progressSplitCount\": 2, \"fileName\": \"data.zip\", \"hash\": \"v2\", \"size\": " + size + "}]}}")
					.Write("api/user/login2.json", ServerData.Login)
					.Write("api/world.json", ServerData.World);

				using (Host host = new Host(server.Folder))
				{
					ServerData.SignInAsGuest(host);
					host.Wait(2);
					Assert.Equal("New data is available. Download it now?", host.Find("UI Root/Layers/PopupLayer(Clone)/Message").GetComponent<UILabel>().text);
					host.Click("UI Root/Layers/PopupLayer(Clone)/OK");
					host.Wait(4);
					Assert.True(host.Find("UI Root/MoviePlayer/SkipText").activeSelf);
					host.Click("UI Root/MoviePlayer");
					host.Wait(6);

					Assert.Equal("World", ActiveScene);
					Assert.Equal(3, host.Find("UI Root/WorldMap/Map").transform.childCount);
					Assert.Equal("500", host.Find("UI Root/Menu/Left/Coin/Label").GetComponent<UILabel>().text);
					Assert.True(LocalInfo.instance.CheckAgreement());
					Assert.True(LocalInfo.instance.IsGuestUser);
					Assert.Equal("English", PlayerPrefs.GetString("LANGUAGE"));
					Assert.Equal("v2", PlayerPrefs.GetString("AssetBundleHash.data"));
					Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "AssetBundles", "data", "WorldList.json")));
					// Only api/ paths are compared, so the bundle fetch drops out. Check, login
					// and world must each be asked for exactly once, in this order.
					Assert.Equal(new[] { "api/service/check", "api/user/login2", "api/world" }, host.Server.Requests.Select(r => r.Path).Where(p => p.StartsWith("api/")));
					Assert.DoesNotContain(host.Log, l => l.StartsWith("Exception"));
				}
			}
		}

		[Fact]
		public void ASignedInUserSkipsAgreementAndLoginAtTheNextLaunch()
		{
			// An empty bundle list brings no download prompt, so the first launch goes from the
			// agreement to the login choice.
			using (ServerData server = new ServerData().Write("api/service/check.json", "{\"result\": {\"assetBundleInfos\": []}}").Write("api/user/login2.json", ServerData.Login).Write("api/world.json", ServerData.World))
			using (Host host = new Host(server.Folder))
			{
				host.Boot();
				host.Wait(3);
				host.Click("UI Root/Layers/AgreementLayer(Clone)/Agree");
				host.Wait(1);
				host.Click("UI Root/ManualLoginLayer/FacebookLogin");
				host.Wait(1);
				host.Click("UI Root/Layers/PopupLayer(Clone)/OK");
				host.Wait(6);
				Assert.Equal("World", ActiveScene);
				Assert.Equal("stand-in-user", PlayerPrefs.GetString("platform"));

				// No clicks follow the restart. Reaching the World as a non-guest with the stored
				// access token shows that the first sign-in was reused.
				host.Restart();
				host.Boot();
				host.Wait(7);
				Assert.Equal("World", ActiveScene);
				Assert.False(LocalInfo.instance.IsGuestUser);
				Assert.Equal("token-stand-in-user", LocalInfo.instance.AccessToken);
			}
		}

		[Fact]
		public void LoadingScreenShowsATipRunsThePreloadAndMovesOn()
		{
			using (ServerData server = new ServerData().Write("api/world.json", ServerData.World))
			using (Host host = server.SignedIn())
			{
				bool preloaded = false;
				SharedData.instance.nextSceneName = "World";
				// The preload records that it ran and calls its done callback at once.
				SharedData.instance.preloadApi = done => { preloaded = true; done(); };

				host.LoadScene("Loading");
				host.Wait(0.5f);
				Assert.True(preloaded);
				Assert.Equal("Loading", ActiveScene);
				Assert.Equal("Match two blocks of the same kind.", host.Find("UI Root/SceneLoading/Tip/Label").GetComponent<UILabel>().text);
				Assert.True(host.Find("UI Root/SceneLoading/Tip/Image/1").activeSelf);

				host.Wait(1);
				Assert.Equal("World", ActiveScene);
			}
		}
	}
}
