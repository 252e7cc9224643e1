/*
 * Intro-scene tests boot a Host against canned server answers and follow the flow to the World.
 * The flow runs from the service check through language choice, agreement, login, bundle downloads
 * and the intro movie. Check builds a service check listing bundles. Bundle zips asset texts into
 * the server folder and returns the size to announce, and Shipped reads the bundle folders in the
 * test output. Other tests drive single parts directly: the typed intro text, the treasure book
 * request, the loading screen on the way to Ingame, and the local text reader. Tests that change
 * environment variables restore them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;
using Zenletia.Player;
using Zenletia.Support;

namespace Zenletia.Tests
{
	public class IntroTests
	{
		const string Popup = "UI Root/Layers/PopupLayer(Clone)/";
		const string NoBundles = "{\"result\": {\"assetBundleInfos\": []}}";

		static string ActiveScene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

		static string Text(Host host, string path) { return host.Find(path).GetComponent<UILabel>().text; }

		/// <summary>
		/// Fetches under bundles/ are left out, so the list holds only API and image requests, in
		/// order.
		/// </summary>
		static string[] Api(Host host) { return host.Server.Requests.Select(r => r.Path).Where(p => !p.StartsWith("bundles/")).ToArray(); }

		/// <summary>The service check listing the bundles "NAME:FILE:SPLIT:SIZE" under bundles/.</summary>
		static string Check(params string[] bundles)
		{
			// Every bundle gets hash h. For example, "sound:sound:1:42" becomes {"bundleName":
			// "sound", "fileName": "sound", "progressSplitCount": 1, "hash": "h", "size": 42}.
			return "{\"result\": {\"assetBundleDownloadUrlBase\": \"bundles/\", \"assetBundleInfos\": [" + string.Join(",", bundles.Select(b => b.Split(':')).Select(b =>
				"{\"bundleName\": \"" + b[0] + "\", \"fileName\": \"" + b[1] + "\", \"progressSplitCount\": " + b[2] + ", \"hash\": \"h\", \"size\": " + b[3] + "}")) + "]}}";
		}

		/// <summary>A bundle file made of the given asset files (a zip); its size.</summary>
		static long Bundle(ServerData server, string file, Dictionary<string, string> assets)
		{
			string path = Path.Combine(server.Folder, "bundles", file);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
				foreach (KeyValuePair<string, string> asset in assets)
					using (StreamWriter w = new StreamWriter(zip.CreateEntry(asset.Key).Open()))
						w.Write(asset.Value);
			// The file is always a zip. For a .zip name the announced size is the unpacked total
			// of the UTF-8 texts; for any other name it is the zip's own length, since that file
			// is served and stored as it is.
			return file.EndsWith(".zip") ? assets.Values.Sum(v => (long)System.Text.Encoding.UTF8.GetByteCount(v)) : new FileInfo(path).Length;
		}

		static Dictionary<string, string> Shipped(string bundle)
		{
			// Maps each file name of a shipped bundle folder to its text.
			return Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Assets", "Bundles", bundle)).ToDictionary(Path.GetFileName, File.ReadAllText);
		}

		static readonly Dictionary<string, string> Sounds = new Dictionary<string, string> { { "se_ok.wav", "clip" } };

		[Fact]
		public void UnderMaintenanceThePopupShowsTheServersTimesAndTheBootStops()
		{
			using (ServerData server = new ServerData().Write("api/service/check.json", "{\"result\": {\"underMaintenance\": true, \"maintenanceBegin\": \"10:00\", \"maintenanceEnd\": \"12:30\", \"assetBundleInfos\": []}}"))
			using (Host host = new Host(server.Folder))
			{
				host.Boot();
				host.Wait(3);
				// The popup shows the server's maintenanceBegin and maintenanceEnd as given.
				Assert.Equal("Under maintenance\nfrom 10:00 to 12:30.", Text(host, Popup + "Message"));
				host.Click(Popup + "OK");
				host.Wait(3);
				Assert.Null(GameObject.Find("UI Root/Layers/AgreementLayer(Clone)"));
				Assert.Null(GameObject.Find("UI Root/ManualLoginLayer"));
				// OK ends the boot here: no agreement, no login choice, and the check is the only
				// request.
				Assert.Equal(new[] { "api/service/check" }, Api(host));
			}
		}

		[Fact]
		public void AChineseDeviceChoosesItsLanguageFirstAndAJapaneseOneIsSavedAsIs()
		{
			// The system language is read from this variable; its old value is put back in
			// finally, whatever the test's outcome.
			string system = Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE");
			try
			{
				using (ServerData server = new ServerData().Write("api/service/check.json", NoBundles))
				{
					Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", "Chinese");
					using (Host host = new Host(server.Folder))
					{
						host.Boot();
						host.Wait(3);
						// While the language choice is open, nothing has been requested.
						Assert.Empty(Api(host));
						host.Click("UI Root/Layers/LanguageSelectLayer(Clone)/Japanese");
						host.Wait(2);
						Assert.Equal("Japanese", PlayerPrefs.GetString("LANGUAGE"));
						host.Click("UI Root/Layers/AgreementLayer(Clone)/Agree");
						host.Wait(1);
						host.Click("UI Root/ManualLoginLayer/GuestLogin");
						host.Wait(1);
						// The guest prompt is then in the chosen Japanese.
						Assert.Equal("ゲストでプレイしますか？", Text(host, Popup + "Message"));
					}
					// A second host on a Japanese system shows no language choice, opens the
					// agreement and keeps Japanese.
					Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", "Japanese");
					using (Host host = new Host(server.Folder))
					{
						host.Boot();
						host.Wait(3);
						Assert.Null(GameObject.Find("UI Root/Layers/LanguageSelectLayer(Clone)"));
						Assert.True(host.Find("UI Root/Layers/AgreementLayer(Clone)").activeSelf);
						Assert.Equal("Japanese", PlayerPrefs.GetString("LANGUAGE"));
					}
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", system);
			}
		}

		[Fact]
		public void ExpiredBundlesDownloadOneAfterAnotherAndTheProgressCountsTheirSplitUnits()
		{
			using (ServerData server = new ServerData().Write("api/user/login2.json", ServerData.Login).Write("api/world.json", ServerData.World))
			{
				// sound is a raw file in one progress unit; world is a zip of the shipped world
				// assets in three.
				long sound = Bundle(server, "sound", Sounds), world = Bundle(server, "world.zip", Shipped("world"));
				server.Write("api/service/check.json", Check("sound:sound:1:" + sound, "world:world.zip:3:" + world));
				using (Host host = new Host(server.Folder))
				{
					ServerData.SignInAsGuest(host);
					host.Wait(2);
					host.Click(Popup + "OK");
					Transform layer = GameObject.Find("UI Root").transform.Find("ResourceDownloadLayer");
					List<string> seen = new List<string>();
					// For 90 frames, each new state of the visible download layer (counter and
					// text) is recorded once.
					for (int i = 0; i < 90; i++)
					{
						host.Wait(Host.Frame);
						string state = layer.gameObject.activeSelf ? Text(host, "UI Root/ResourceDownloadLayer/AssetCount") + " " + Text(host, "UI Root/ResourceDownloadLayer/DownloadingText") : "";
						if (state != "" && (seen.Count == 0 || seen.Last() != state)) seen.Add(state);
					}
					Assert.Equal("0% Downloading sounds.", seen.First());
					// With 1 + 3 = 4 units, finishing sound's single unit gives 1/4 = 25% as the
					// world map starts.
					int map = seen.IndexOf("25% Downloading the world map.");
					Assert.True(map > 0, string.Join(" | ", seen));
					// Sounds never come back after the map starts, so the bundles download one
					// after the other.
					Assert.DoesNotContain(seen.Skip(map), state => state.EndsWith("Downloading sounds."));
					Assert.False(layer.gameObject.activeSelf);
					// At the end the layer is hidden, its counter stopped at 100%, and the intro
					// movie is playing.
					Assert.Equal("100%", layer.Find("AssetCount").GetComponent<UILabel>().text);
					Assert.True(host.Find("UI Root/MoviePlayer/SkipText").activeSelf);
					string folder = Path.Combine(Application.persistentDataPath, "AssetBundles");
					// The raw bundle is stored at its announced length, the zipped one is unpacked
					// into a folder, and the hash is kept.
					Assert.Equal(sound, new FileInfo(Path.Combine(folder, "sound")).Length);
					Assert.True(File.Exists(Path.Combine(folder, "world", "WorldItem.prefab")));
					Assert.Equal("h", PlayerPrefs.GetString("AssetBundleHash.world"));
				}
			}
		}

		[Fact]
		public void AMissingOrWrongSizedBundleShowsAnErrorWhoseOkStartsTheIntroAgain()
		{
			using (ServerData server = new ServerData().Write("api/user/login2.json", ServerData.Login))
			{
				long sound = Bundle(server, "sound", Sounds);
				// world.zip is announced at 4000 bytes but never written, so the download receives
				// 0 bytes.
				server.Write("api/service/check.json", Check("world:world.zip:1:4000"));
				using (Host host = new Host(server.Folder))
				{
					ServerData.SignInAsGuest(host);
					host.Wait(2);
					host.Click(Popup + "OK");
					host.Wait(5);
					Assert.Equal("Ver.1.0.0\nworld\n0 byte/4000 byte\n\nDownloaded resource is incomplete.\nPlease retry.", Text(host, Popup + "Message"));

					// The error's OK starts the intro again; a guest login downloads the bundles of the new check.
					Func<string, float, string> retry = (check, wait) =>
					{
						// Each retry serves a new check and presses the error's OK, which restarts
						// the Intro with its animation skipped. It then signs in as guest with two
						// OKs (guest prompt, then download prompt) and returns the message shown
						// after the given wait.
						server.Write("api/service/check.json", check);
						host.Click(Popup + "OK");
						host.Wait(4);
						Assert.Equal("Intro", ActiveScene);
						Assert.True(SharedData.instance.skipIntroAnimation);
						host.Click("UI Root/ManualLoginLayer/GuestLogin");
						host.Wait(1);
						host.Click(Popup + "OK");
						host.Wait(2);
						host.Click(Popup + "OK");
						host.Wait(wait);
						return Text(host, Popup + "Message");
					};
					// One byte short of the announced size fails as well, and the bundle's hash is
					// not stored.
					Assert.Equal("Ver.1.0.0\nsound\n" + sound + " byte/" + (sound + 1) + " byte\n\nDownloaded resource is incomplete.\nPlease retry.", retry(Check("sound:sound:1:" + (sound + 1)), 2));
					Assert.False(PlayerPrefs.HasKey("AssetBundleHash.sound"));
					// A missing bundle of no given size fails too.
					Assert.Equal("Ver.1.0.0\nsound\n0 byte/0 byte\n\nDownloaded resource is incomplete.\nPlease retry.", retry(Check("sound:gone:1:0"), 5));
				}
			}
		}

		[Fact]
		public void TheIntroCutLoopsDuringTheDownloadPlaysEachCueAndATapEndsIt()
		{
			using (ServerData server = new ServerData().Write("api/user/login2.json", ServerData.Login).Write("api/world.json", ServerData.World))
			{
				server.Write("api/service/check.json", Check("sound:sound:1:" + Bundle(server, "sound", Sounds)));
				using (Host host = new Host(server.Folder))
				{
					ServerData.SignInAsGuest(host);
					host.Wait(2);
					host.Click(Popup + "OK");
					host.Wait(1);
					// Cues 1 and 3 play se_intro_01 and se_intro_03, while 4 and 0 play nothing.
					// The last word of each PlayAudioClip log line is the clip.
					foreach (string cue in new[] { "1", "3", "4", "0" })
						host.Send("UI Root/MoviePlayer", "OnPlayAnimationSound", cue);
					Assert.Equal(new[] { "se_intro_01", "se_intro_03" }, host.Log.Where(l => l.Contains("PlayAudioClip")).Select(l => l.Split(' ').Last()));

					SkeletonAnimation cut = host.Find("UI Root/MoviePlayer/Cut").GetComponent<SkeletonAnimation>();
					Spine.AnimationState first = cut.state;
					// After 6.5 s the cut has a new animation state playing the same intro
					// animation, so the cut keeps looping during the download.
					host.Wait(6.5f);
					Assert.NotSame(first, cut.state);
					Assert.Equal("intro_01_720x1280_spine", cut.state.GetCurrent(0).Animation.Name);

					// A tap on the player ends the intro, and the flow reaches World.
					host.Click("UI Root/MoviePlayer");
					host.Wait(6);
					Assert.Equal("World", ActiveScene);
				}
			}
		}

		[Fact]
		public void TheIntroTextTypesALetterAtATimeAndATapStopsIt()
		{
			using (ServerData server = new ServerData().Write("api/service/check.json", NoBundles))
			using (Host host = new Host(server.Folder))
			{
				host.Boot();
				UILabel label = host.Find("UI Root/IntroText/Text").GetComponent<UILabel>();
				// Left alone, the typing finishes the whole text within 4 s.
				host.Send("UI Root/IntroText", "PlayIntroText");
				host.Wait(4);
				string whole = "Long ago the blocks lived in peace.\n\nThen the storm came.\n\n";
				Assert.Equal(whole, label.text);

				// Replayed on an empty label, 1.2 s yields a prefix of the text 5 to 15 characters
				// long.
				label.text = "";
				host.Send("UI Root/IntroText", "PlayIntroText");
				host.Wait(1.2f);
				Assert.Equal(whole.Substring(0, label.text.Length), label.text);
				Assert.InRange(label.text.Length, 5, 15);
				// A tap stops the typing: the text is unchanged 3 s later.
				host.Click("UI Root/IntroText");
				string stopped = label.text;
				host.Wait(3);
				Assert.Equal(stopped, label.text);
			}
		}

		[Fact]
		public void ADownloadedLanguageBundleKeepsTheIntrosTextsInWordsAndItsTermsApplyOnceTheDownloadsEnd()
		{
			using (ServerData server = new ServerData().Write("api/user/login2.json", ServerData.Login).Write("api/world.json", ServerData.World))
			{
				Dictionary<string, string> language = Shipped("language");
				// The intro's first words are changed in the downloaded language sheet, so the
				// downloaded text can be told apart from the shipped one.
				language["I2Languages.csv"] = language["I2Languages.csv"].Replace("Long ago the", "Once upon a time the");
				server.Write("api/service/check.json", Check("language:language.zip:1:" + Bundle(server, "language.zip", language), "world:world.zip:1:" + Bundle(server, "world.zip", Shipped("world"))));
				using (Host host = new Host(server.Folder))
				{
					ServerData.SignInAsGuest(host);
					host.Wait(2);
					host.Click(Popup + "OK");
					Transform layer = GameObject.Find("UI Root").transform.Find("ResourceDownloadLayer");
					UILabel label = layer.Find("DownloadingText").GetComponent<UILabel>();
					List<string> seen = new List<string>();
					// Records each change of the download text over 60 frames while the layer is
					// visible; language must come before the world map.
					for (int i = 0; i < 60; i++)
					{
						host.Wait(Host.Frame);
						if (layer.gameObject.activeSelf && (seen.Count == 0 || seen.Last() != label.text)) seen.Add(label.text);
					}
					Assert.Equal(new[] { "Downloading the language data.", "Downloading the world map." }, seen);
					host.Send("UI Root/IntroText", "PlayIntroText");
					host.Wait(4);
					// The intro text typed after the downloads uses the downloaded wording.
					Assert.StartsWith("Once upon a time the blocks", Text(host, "UI Root/IntroText/Text"));
				}
			}
		}

		[Fact]
		public void NoticeImagesAreFetchedBeforeTheWorldAndAFailedOneCountsToo()
		{
			// The login answer lists banner images t1 and c1 and full notices n1 and n2, while
			// only n1's image is served.
			string login = ServerData.Login.Replace("\"bannerNotice\": [], \"fullNotice\": []", "\"bannerNotice\": [{\"titleTextureName\": \"t1\", \"contentTextureName\": \"c1\"}], \"fullNotice\": [\"n1\", \"n2\"]");
			using (ServerData server = new ServerData().Write("api/service/check.json", NoBundles).Write("api/user/login2.json", login).Write("api/world.json", ServerData.World).Write("image/notice/common/n1_en.png", "png"))
			using (Host host = new Host(server.Folder))
			{
				ServerData.SignInAsGuest(host);
				host.Wait(6);
				Assert.Equal("World", ActiveScene);
				// All four images are requested, the failing n2 included; sorting makes the check
				// independent of fetch order.
				Assert.Equal(new[] { "c1_en.png", "n1_en.png", "n2_en.png", "t1_en.png" }, host.Server.Requests.Where(r => r.Path.StartsWith("image/notice/common/")).Select(r => Path.GetFileName(r.Path)).OrderBy(n => n));
				WebImageDownloader images = MainController.instance.webImageDownloader;
				// Only the served image is held by the downloader, and n2's failure did not keep
				// the flow from the World.
				Assert.True(images.HasImage("http://cdn.example/image/notice/common/n1_en.png"));
				Assert.False(images.HasImage("http://cdn.example/image/notice/common/n2_en.png"));
			}
			// A login answer without the notice lists goes straight on.
			using (ServerData server = new ServerData().Write("api/service/check.json", NoBundles).Write("api/user/login2.json", ServerData.Login.Replace(", \"bannerNotice\": [], \"fullNotice\": []", "")).Write("api/world.json", ServerData.World))
			using (Host host = new Host(server.Folder))
			{
				// With both lists removed, leading comma included, the login answer still leads to
				// World.
				ServerData.SignInAsGuest(host);
				host.Wait(6);
				Assert.Equal("World", ActiveScene);
			}
		}

		[Fact]
		public void AStoredResultIsSentAgainAtLoginAndDeletedAfterTheAnswer()
		{
			using (ServerData server = new ServerData().Write("api/service/check.json", NoBundles).Write("api/user/login2.json", ServerData.Login).Write("api/world.json", ServerData.World))
			{
				// A first launch with a stored result reaches the World; then the checks on its host.
				Action<Action<Host>> launch = then =>
				{
					using (Host host = new Host(server.Folder))
					{
						// The result is stored before the sign-in, so the login finds it.
						GameResultTemporaryStorage.SaveResultData("{\"stage\": 7, \"score\": 1200}");
						ServerData.SignInAsGuest(host);
						host.Wait(6);
						Assert.Equal("World", ActiveScene);
						then(host);
					}
				};
				// The server does not take it: the boot goes on and the result is kept.
				launch(host => Assert.True(PlayerPrefs.HasKey("RecentResult")));
				// Once the save is answered, the stored body goes out unchanged and RecentResult
				// is removed.
				server.Write("api/game/save.json", "{\"result\": {}}");
				launch(host =>
				{
					Assert.Equal("{\"stage\": 7, \"score\": 1200}", host.Server.Requests.Single(r => r.Path == "api/game/save").Body);
					Assert.False(PlayerPrefs.HasKey("RecentResult"));
				});
			}
		}

		[Fact]
		public void PushRegistrationAnswersAtOnceAndAUserWithPushOffIsUnregisteredAtTheFirstLogin()
		{
			using (ServerData server = new ServerData().Write("api/service/check.json", NoBundles).Write("api/user/login2.json", ServerData.Login.Replace("\"recievePushMsg\": true", "\"recievePushMsg\": false")).Write("api/world.json", ServerData.World))
			using (Host host = new Host(server.Folder))
			{
				ServerData.SignInAsGuest(host);
				host.Wait(6);
				// With push turned off in the login answer, the push initialisation logs None, the
				// boot still reaches World, and REVISIT_USER2 is set to 1.
				Assert.Contains("Log: initialize Psuh: None", host.Log);
				Assert.Equal("World", ActiveScene);
				Assert.Equal(1, PlayerPrefs.GetInt("REVISIT_USER2"));
			}
		}

		[Fact]
		public void TheTreasureBookIsAskedForAfterItsDelayUnlessOneIsLoaded()
		{
			using (ServerData server = new ServerData().Write("api/treasure/book.json", "{\"result\": {\"treasureBook\": [{\"treasureId\": \"T1\"}]}}"))
			using (Host host = new Host(server.Folder))
			{
				// Without the flag the request waits: nothing has gone out by 3.9 s, and the book
				// is loaded by 4.4 s.
				LoadData.instance.UpdateTreasureBook();
				host.Wait(3.9f);
				Assert.Empty(host.Server.Requests);
				host.Wait(0.5f);
				Assert.Equal("T1", TreasureInspector.instance.GetTreasureByID("T1").treasureId);
				// With a book already loaded, the flagged call adds no request within 0.5 s. In
				// the loading test below, with no book yet, the same call loads one within 0.5 s.
				LoadData.instance.UpdateTreasureBook(true);
				host.Wait(0.5f);
				Assert.Single(host.Server.Requests);
			}
		}

		[Fact]
		public void OnTheWayToIngameTheLoadingScreenShowsTheEquippedPetAndTheTreasureSlots()
		{
			using (ServerData server = new ServerData().Write("api/treasure/book.json", "{\"result\": {\"treasureBook\": [{\"treasureId\": \"t1\", \"effects\": [{\"level\": 2, \"skillType\": \"COIN\"}]}]}}"))
			using (Host host = new Host(server.Folder))
			{
				// No boot runs here, so the controller and the language sources are initialised
				// directly.
				MainController.instance.Initialize();
				LanguageSourceList.Instance.Refresh();
				// Skill 9 has no meta; the pet keeps its other skill.
				Zenletia.Model.Result login = JsonAliasMapper.ToObject<Zenletia.Model.ApiResponse>("{\"result\": {\"user\": {\"ownPets\": [{\"pet\": 7, \"level\": 3}], \"activePets\": [{\"pet\": 7, \"active\": true}]," +
					" \"activeTreasures\": [{\"treasureId\": \"t1\", \"level\": 2}], \"secondTreasureSlotPurchased\": true}," +
					" \"petMetas\": {\"bunny\": {\"code\": 7, \"grade\": 2, \"skill\": [9, 4]}}, \"petSkillMetas\": {\"4\": {\"skillType\": 4, \"baseFactor\": 5, \"levelFactor\": 0.5}}}}").result;
				// Pet 7 has grade 2 and skills 9 and 4; with no meta for 9, only skill 4 shapes
				// the description.
				LocalInfo.instance.SetUser(login.user);
				PetInspector.instance.Initialize(login.petMetas, login.petSkillMetas, login.petHash);
				LoadData.instance.UpdateTreasureBook(true);
				host.Wait(0.5f);
				SharedData.instance.nextSceneName = "Ingame";

				// With Ingame next, the loading screen shows the pet panel instead of the plain
				// Loading object.
				host.LoadScene("Loading");
				host.Wait(0.4f);
				const string pet = "UI Root/SceneLoading/Pet/";
				Assert.Equal("Loading..", Text(host, pet + "Bear/text"));
				Assert.Null(GameObject.Find("UI Root/SceneLoading/Loading"));
				// Grade 2 selects the gold grade and background sprites.
				Assert.Equal(new[] { "psm_bg_gold", "pet_bd_g" }, new[] { "SpGrade", "SpBG" }.Select(s => host.Find(pet + "PetSingle/slot1/NotEmpty/" + s).GetComponent<UISprite>().spriteName));
				Assert.Equal("Hints +6%", Text(host, pet + "PetSingle/Information/Box/Description"));
				// Slot 1 holds t1 with its COIN effect, slot 2 is bought but empty, and slot 3 is
				// locked.
				Assert.Equal(new[] { "More coins", "Empty", "Locked" }, new[] { 1, 2, 3 }.Select(i => Text(host, pet + "Gem/slot" + i + "/skill")));
				Assert.True(host.Find(pet + "Gem/slot1/Treasure") && host.Find(pet + "Gem/slot2/SpNotEquiped") && host.Find(pet + "Gem/slot3/SpLocked"));
				Assert.Null(GameObject.Find(pet + "Gem/slot2/SpLocked"));
				// The scene is still Loading at 2.3 s and is Ingame by 2.6 s.
				host.Wait(1.9f);
				Assert.Equal("Loading", ActiveScene);
				host.Wait(0.3f);
				Assert.Equal("Ingame", ActiveScene);
			}
		}

		[Fact]
		public void LocalTextIsReadFromResourcesDataAndAMissingFileIsLogged()
		{
			// A unique temporary asset folder holds Resources/Data/Terms.txt; the old variable
			// values are kept for the finally block.
			string assets = Path.Combine(Path.GetTempPath(), "zenletia-assets-" + Guid.NewGuid().ToString("N"));
			string dataPath = Environment.GetEnvironmentVariable("UNITY_DATA_PATH"), debug = Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD");
			Directory.CreateDirectory(Path.Combine(assets, "Resources", "Data"));
			File.WriteAllText(Path.Combine(assets, "Resources", "Data", "Terms.txt"), "Play fair.");
			try
			{
				Environment.SetEnvironmentVariable("UNITY_DATA_PATH", assets);
				Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", "1");
				using (Host host = new Host())
				{
					// DebugUtil is initialised after the variables change, and again in finally
					// after they are restored, so its setting follows them.
					DebugUtil.init(null);
					Assert.Equal("Play fair.", LocalTextReader.GetString("Terms"));
					// A missing text gives null and logs a not-found line naming Data/Rules.
					Assert.Null(LocalTextReader.GetString("Rules"));
					Assert.Contains(host.Log, l => l.Contains("not found error 404 Data/Rules"));
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dataPath);
				Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", debug);
				DebugUtil.init(null);
				// Deletes the temporary folder with everything in it.
				Directory.Delete(assets, true);
			}
		}
	}
}
