/*
 * Drives the World scene through a test host to check how the scene manager stacks layers. It
 * covers popups pushed on top of each other, the back key, hide modes that replace one, two or all
 * layers, the dim and loading panels, touch locking, app resume and the screen sleep timeout. Each
 * test starts its own server data folder and host, signs in, loads World and waits for it to
 * settle. It then reads the result back from panel depths, label texts, logged requests and the
 * active scene. The waits are part of the checks, since layers slide in and out over time.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Zenletia.Model;
using Zenletia.Player;
using Zenletia.Support;

namespace Zenletia.Tests
{
	public class LayerStackTests
	{
		/// <summary>
		/// Path prefix of the single popup clone; the OK and Cancel buttons of the quit question
		/// are found under it.
		/// </summary>
		const string Popup = "UI Root/Layers/PopupLayer(Clone)/";

		static string ActiveScene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

		/// <summary>The World scene of a signed-in user, as the boot leaves it.</summary>
		static Host World(ServerData server)
		{
			// The world answer must be on disk before sign-in and the scene load, because World
			// asks the server for it while starting. The 2.5 second wait lets that round trip and
			// the entry animations finish.
			Host host = server.Write("api/world.json", ServerData.World).SignedIn();
			host.LoadScene("World");
			host.Wait(2.5f);
			return host;
		}

		/// <summary>The messages of the popups on screen, bottom first.</summary>
		static string Popups(Host host)
		{
			// GetComponentsInChildren returns popups in hierarchy order, so the joined string
			// lists the oldest first and is empty when no popup is open.
			return string.Join(",", host.Find("UI Root/Layers").GetComponentsInChildren<PopupLayer>().Select(p => p.messageLabel.text));
		}

		/// <summary>
		/// Returns the new layer, or null when the manager refuses to show one, as it does while a
		/// layer is still sliding in.
		/// </summary>
		static LayerManager Show(string message, SceneManager.HidePrevLayerType hide = SceneManager.HidePrevLayerType.NONE, System.Action ok = null)
		{
			return SceneManager.instance.ShowPopup(PopupLayer.PopupType.GENERAL, hide, message, UIWidget.Pivot.Center, ok);
		}

		static int Depth(Component c) { return c.GetComponent<UIPanel>().depth; }

		[Fact]
		public void TheBackKeyClosesTheTopLayerAndOnAnEmptyStackAsksToQuit()
		{
			using (ServerData server = new ServerData())
			using (Host host = World(server))
			{
				// Pushes two popups through the host's layer command, a second apart so the first
				// has finished sliding before the second arrives.
				host.Layer("PopupLayer", "First", "2", "-", "-", "4");
				host.Wait(1);
				host.Layer("PopupLayer", "Second", "2", "-", "-", "4");
				host.Wait(1);
				Assert.Equal("First,Second", Popups(host));
				host.Key("Escape");
				host.Wait(2);
				Assert.Equal("First", Popups(host));
				host.Key("Escape");
				host.Wait(2);
				Assert.Equal("", Popups(host));
				// With no layer left, the back key opens a quit question with a Cancel button
				// instead of closing anything.
				host.Key("Escape");
				host.Wait(1);
				Assert.Equal("Quit the game?", Popups(host));
				Assert.True(host.Find(Popup + "Cancel").activeSelf);
				host.Click(Popup + "OK");
				host.Wait(0.5f);
				Assert.True(Application.quitRequested);
			}
		}

		[Fact]
		public void LayersStackOverPopupsReplaceOneTwoOrAllAndKeepTheDimUnderTheTop()
		{
			using (ServerData server = new ServerData())
			using (Host host = World(server))
			{
				SceneManager scene = SceneManager.instance;
				UIPanel dim = scene.dim.GetComponent<UIPanel>();
				LayerManager a = Show("A");
				host.Wait(1);
				LayerManager b = Show("B");
				host.Wait(1);
				LayerManager c = Show("C");
				host.Wait(1);
				// Each new layer gets the next panel depth, and the dim takes the depth just under
				// the top layer: with C at 2 it sits at 1.
				Assert.Equal(new[] { 0, 1, 2 }, new[] { Depth(a), Depth(b), Depth(c) });
				Assert.Equal(1, dim.depth);

				int activated = 0;
				bool hidden = false;
				b.OnActivatedFromBack = () => activated++;
				// HideLayer at once tells the layer now on top that it is active again. It calls
				// the finished callback only after the closing slide, which the half-second wait
				// covers.
				scene.HideLayer(() => hidden = true);
				Assert.Equal(1, activated);
				Assert.False(hidden);
				host.Wait(0.5f);
				Assert.True(hidden);
				Assert.Equal("A,B", Popups(host));
				// With B now on top at depth 1, the dim drops to 0.
				Assert.Equal(0, dim.depth);

				Show("C");
				host.Wait(1);
				// The stack is A,B,C here. TWO removes C and B, leaving A,D; ALL then clears
				// everything under E; ONE replaces E alone with F.
				Show("D", SceneManager.HidePrevLayerType.TWO);
				host.Wait(1.5f);
				Assert.Equal("A,D", Popups(host));
				Show("E", SceneManager.HidePrevLayerType.ALL);
				host.Wait(1.5f);
				Assert.Equal("E", Popups(host));
				Show("F", SceneManager.HidePrevLayerType.ONE);
				host.Wait(1.5f);
				Assert.Equal("F", Popups(host));
				scene.HideLayer();
				host.Wait(0.5f);
				// No layer is left, so the dim goes back to depth -1.
				Assert.Equal(-1, dim.depth);
				Assert.False(scene.IsExistLayer());

				scene.ShowLoading();
				UIPanel loading = scene.loading.GetComponent<UIPanel>();
				Assert.True(loading.gameObject.activeSelf);
				// The loading panel and the dim move to the same sorting layer, with the dim one
				// order below loading at 19.
				Assert.Equal(new object[] { "Layer1", 20, "Layer1", 19 }, new object[] { loading.sortingLayerName, loading.sortingOrder, dim.sortingLayerName, dim.sortingOrder });
				scene.HideLoading();
				Assert.False(loading.gameObject.activeSelf);
				// Hiding the loading restores the dim to its resting sorting layer, depth and
				// order.
				Assert.Equal(new object[] { "Default", -1, -10 }, new object[] { dim.sortingLayerName, dim.depth, dim.sortingOrder });

				// Locks touches and moves the dim to the given sorting layer; the next popup shown
				// releases the lock.
				scene.DisableTouchScreen(3);
				Assert.True(scene.disable.activeSelf);
				Assert.Equal("Layer3", dim.sortingLayerName);
				Show("G");
				Assert.False(scene.disable.activeSelf);
			}
		}

		[Fact]
		public void ASlidingLayerLocksShowAndBackAndTheBackKeyWaitsTwoSeconds()
		{
			using (ServerData server = new ServerData())
			using (Host host = World(server))
			{
				SceneManager scene = SceneManager.instance;
				Show("A");
				host.Wait(0.3f);
				// 0.3 seconds after A starts sliding in, the manager refuses B and returns null.
				Assert.Null(Show("B"));
				host.Key("Escape");
				host.Wait(1);
				Assert.Equal("A", Popups(host));
				// Neither back press closes A. The first comes while A is still sliding, and the
				// second 1.3 seconds after A was shown, both within the two-second back-key wait.
				host.Key("Escape");
				host.Wait(0.5f);
				Assert.Equal("A", Popups(host));

				// Past the wait now, the back key is still ignored while the loading panel is up.
				host.Wait(2);
				scene.ShowLoading();
				host.Key("Escape");
				host.Wait(0.5f);
				Assert.Equal("A", Popups(host));
				scene.HideLoading();

				int back = 0;
				LayerManager top = scene.GetToppestLayer();
				// With isNextAction set, the back key calls the top layer's backBtn and leaves the
				// layer open.
				top.isNextAction = true;
				top.backBtn = () => back++;
				host.Key("Escape");
				host.Wait(0.5f);
				Assert.Equal(1, back);
				Assert.Equal("A", Popups(host));
			}
		}

		[Fact]
		public void ResumingTheWorldRefreshesItsMenuAnErrorFadesToIntroAndOtherScenesGoThroughLoading()
		{
			using (ServerData server = new ServerData())
			using (Host host = World(server))
			{
				// The next world answer carries a new reward flag. The pause and resume make World
				// ask again, and the badge on the bonus pack shows the flag.
				server.Write("api/world.json", "{\"result\": {\"levelItemDisplay\": {\"newReward\": true}}}");
				host.Pause(true);
				host.Pause(false);
				host.Wait(0.5f);
				Assert.Equal("api/world", host.Server.Requests.Last().Path);
				Assert.True(host.Find("UI Root/Menu/Right/BonusPack/New").activeSelf);

				// Without the answer file the resumed request fails: touches lock, then the game
				// fades to Intro, which is told to skip its animation.
				System.IO.File.Delete(System.IO.Path.Combine(server.Folder, "api", "world.json"));
				host.Pause(false);
				host.Wait(0.2f);
				Assert.True(SceneManager.instance.disable.activeSelf);
				host.Wait(1);
				Assert.Equal("Intro", ActiveScene);
				Assert.True(SharedData.instance.skipIntroAnimation);

				// GoToScene passes through the Loading scene rather than opening World directly.
				SceneManager.instance.GoToScene("World");
				host.Wait(1.1f);
				Assert.Equal("Loading", ActiveScene);

				// Elsewhere a resume only keeps the hearts counting: in Ingame after half a second.
				host.LoadScene("Ingame");
				// The heart request is not sent at once on resume but after about half a second,
				// hence the checks before and after the 0.6 second wait.
				host.Pause(false);
				Assert.NotEqual("api/heart/create", host.Server.Requests.Last().Path);
				host.Wait(0.6f);
				Assert.Equal("api/heart/create", host.Server.Requests.Last().Path);
			}
		}

		[Fact]
		public void TheScreenStaysAwakeUntilEveryLockIsReleasedAndThirtySecondsPass()
		{
			// This host is built without signing in, so the user is set by hand between Intro and
			// World.
			using (ServerData server = new ServerData().Write("api/world.json", ServerData.World))
			using (Host host = new Host(server.Folder))
			{
				host.LoadScene("Intro");
				Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
				LocalInfo.instance.SetUser(JsonAliasMapper.ToObject<ApiResponse>(ServerData.Login).result.user);
				host.LoadScene("World");
				// World releases the lock, but the screen only returns to the system timeout after
				// 30 seconds: it is still awake at 29 and released at 31.
				host.Wait(29);
				Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
				host.Wait(2);
				Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);

				host.LoadScene("Intro");
				host.LoadScene("World");
				// Leaving World after 10 seconds for Intro takes the lock again, so the screen
				// stays awake even 31 seconds later.
				host.Wait(10);
				host.LoadScene("Intro");
				host.Wait(31);
				Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

				// Intro and Loading hold one lock, which the World releases.
				host.LoadScene("Loading");
				host.LoadScene("World");
				host.Wait(31);
				Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
			}
		}
	}
}
