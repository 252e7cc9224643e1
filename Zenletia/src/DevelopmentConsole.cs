/*
 * Provides an in-game debug overlay that is toggled by holding a pointer near the top edge of the
 * screen or by pressing the backquote key. Update watches the input and flips the visible flag.
 * When the overlay opens, Initialize caches the active GameManager and TimeManager and disables
 * game touch input. OnGUI then draws a button set chosen by the active scene's name. Buttons call
 * into those managers, and CloseGUI hides the overlay and re-enables touch.
 */
using Zenletia.Game;
using Zenletia.Support;
using UnityEngine;
using System.Text;

public class DevelopmentConsole : SingletonGameobject<DevelopmentConsole> {
	bool visible = false;

	/// <summary>
	/// Seconds the pointer has been held in the top strip; it resets to zero whenever the pointer
	/// leaves the strip or the toggle fires.
	/// </summary>
	float pressTime = 0;
	float pressDelay = 1.0f;

	GUIStyle boxStyle;

	void Awake() {
		this._dontDestroyOnLoad();
	}

	void OnEnable() {
		Destroy(this.gameObject);
	}

	void OnDestroy() {
	}

	void OnLevelWasLoaded(int level) {
	}
	
	void Update () {
		// invoke
		{
			// Stays at zero when there is neither a mouse press nor an active touch, and y = 0
			// never reaches the top strip unless the screen is 100 pixels tall or shorter.
			Vector2 pos = Vector2.zero;
			if (Input.GetMouseButton(0)) {
				// input mouse
				pos = Input.mousePosition;
			} else {
				// input touch
				if (Input.touchCount > 0) {
					var t = Input.GetTouch(0);
					// Ended and Canceled touches leave pos at zero, so lifting the finger stops
					// the hold.
					switch (t.phase) {
					case TouchPhase.Began:
					case TouchPhase.Moved:
					case TouchPhase.Stationary:
						pos = t.position;
						break;
					}
				}
			}
			// Screen y grows upward from the bottom, so this is the top 100 pixels; on a
			// 1080-pixel screen that means y >= 980.
			if (pos.y >= Screen.height - 100) {
				// upper than 100pixel from top of screen
				pressTime += Time.deltaTime;

				// With pressDelay at 1.0, a 60 fps hold toggles after about 60 frames, and a
				// continued hold toggles again after another second.
				if (pressTime >= pressDelay) {
					// over delay
					pressTime = 0.0f;
					visible = !visible;

					if (visible) {
						Initialize();
						// disable UI click block SceneManager disable touch
						SceneManager.instance.DisableTouchScreen(0);

						if (gameManager) {
							gameManager.DisableTouch();
						}
					} else {
						SceneManager.instance.EnableTouchScreen();
						if (gameManager) {
							gameManager.EnableTouch();
						}
					}
				}
			} else {
				// under 100pixel from top of screen
				pressTime = 0.0f;
			}
		}

		// invoke
		if (Input.GetKeyDown(KeyCode.BackQuote)) {
			// Unlike the hold gesture, the key toggle leaves SceneManager's touch-screen state
			// untouched.
			visible = !visible;
			if (visible) {
				Initialize();

				if (gameManager) {
					gameManager.DisableTouch();
				}
			} else {
				if (gameManager) {
					gameManager.EnableTouch();
				}
			}
		}

		// debug
		if (Input.GetKeyDown(KeyCode.B)) {
			// Each name is followed by ", ", so the logged text ends with a trailing separator.
			StringBuilder sb = new StringBuilder("loaded bundles: ");
			var names = AssetBundleManager.instance.GetLoadedAssetBundleNames();
			if (names != null) {
				names.ForEach(n => {
					sb.AppendFormat("{0}, ", n);
				});
			}
			Zenletia.Support.TLog.LogWarning(sb.ToString());
		}
	}

	/// <summary>
	/// Both stay null if no active instance was found; every button checks them before use.
	/// </summary>
	GameManager gameManager;
	TimeManager timeManager;

	void Initialize() {
		gameManager = this.FindComponent<GameManager>();
		timeManager = this.FindComponent<TimeManager>();
	}

	T FindComponent<T>() where T : Component {
		// Takes the first active instance found and returns null when there is none.
		var list = NGUITools.FindActive<T>();
		if (list != null && list.Length > 0) {
			return list[0];
		} else {
			return null;
		}
	}

	void OnGUI() {
		if (!visible) {
			return;
		}

		// Built lazily here because GUI.skin may only be read inside OnGUI.
		if (boxStyle == null) {
			boxStyle = new GUIStyle(UnityEngine.GUI.skin.box) {
				fontSize = 20,
				fontStyle = FontStyle.Bold,
			};
			boxStyle.border = new RectOffset(2, 2, 2, 2);
			boxStyle.normal.textColor = Color.white;
			boxStyle.alignment = TextAnchor.MiddleCenter;
		}

		var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
		// Scenes not listed draw nothing, but visible stays true until toggled again.
		switch (scene.name) {
		case "Ingame":
		case "IngameWorking":
			this.OnGUI_Ingame();
			break;

		case "World":
			this.OnGUI_World();
			break;
		}
	}

	/// <summary>
	/// Shared by buttons that end a debug action, so touch is restored the same way as a toggle
	/// close.
	/// </summary>
	void CloseGUI() {
		visible = false;

		if (gameManager) {
			gameManager.EnableTouch();
		}
		SceneManager.instance.EnableTouchScreen();
	}

	void OnGUI_World() {
		GUILayout.BeginVertical();
		{
			GUILayout.Label("", GUILayout.Height(Screen.height * 0.25f));
			GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true));
			{
				GUILayout.Label("", GUILayout.Width(Screen.width * 0.1f));
				if (GUILayout.Button("Reset\nTutorial", this.boxStyle, GUILayout.Width(Screen.width * 0.2f), GUILayout.Height(Screen.height * 0.08f))) {
					// Removes the stored record of which tutorials were shown.
					PlayerPrefs.DeleteKey("ShowedTutorials");
					PlayerPrefs.Save();
					this.CloseGUI();
				}
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndVertical();
	}

	void OnGUI_QuestWorld() {
	}
	void OnGUI_Battle() {
	}
	
	void OnGUI_Ingame() {

		// The top block of time and board controls is skipped in battle worlds, while the item row
		// below is always drawn.
		if (!ZenleTiaUtils.IsBattleWorld()) {
		GUILayout.BeginVertical();
		{
			GUILayout.Label("", GUILayout.Height(Screen.height * 0.02f));
			GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true));
			{
				// The spacer starts the button row 100 pixels left of the screen's center.
				GUILayout.Label("", GUILayout.Width(Screen.width * 0.5f - 100.0f));

				if (GUILayout.Button("Time\nOver", this.boxStyle, GUILayout.Width(Screen.width * 0.2f), GUILayout.Height(Screen.height * 0.08f))) {
					if (timeManager) {
						// The very large negative extension drives the remaining time to its end
						// at once.
						timeManager.ExtendTime(-100000000000.0f);
					}
					this.CloseGUI();
				}

				// The ±10 buttons leave the console open so they can be pressed repeatedly.
				if (GUILayout.Button("Time\n+10", this.boxStyle, GUILayout.Width(Screen.width * 0.2f), GUILayout.Height(Screen.height * 0.08f))) {
					if (timeManager) {
						timeManager.ExtendTime(10.0f);
					}
				}

				if (GUILayout.Button("Time\n-10", this.boxStyle, GUILayout.Width(Screen.width * 0.2f), GUILayout.Height(Screen.height * 0.08f))) {
					if (timeManager) {
						timeManager.ExtendTime(-10.0f);
					}
				}
			}
			GUILayout.EndHorizontal();
			GUILayout.Label("", GUILayout.Height(Screen.height * 0.05f));
			GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true));
			{
				GUILayout.Label("", GUILayout.Width(Screen.width * 0.05f));
				if (GUILayout.Button("Clear", this.boxStyle, GUILayout.Width(Screen.width * 0.2f), GUILayout.Height(Screen.height * 0.08f))) {
					if (gameManager) {
						gameManager.Clear();
					}
					this.CloseGUI();
				}

				if (GUILayout.Button("Reload\nScene", this.boxStyle, GUILayout.Width(Screen.width * 0.2f), GUILayout.Height(Screen.height * 0.08f))) {
					SingletonGameobject<MainController>.instance.ReloadScene();
				}
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndVertical();
		}
		
		
		// Pins the item row to the bottom tenth of the screen, independent of the vertical layout
		// above.
		GUILayout.BeginArea(new Rect(0.0f, Screen.height * 0.9f, Screen.width, Screen.height * 0.1f));
		{
			GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true));
			{
				GUILayout.Label("", GUILayout.Width(Screen.width * 0.05f));

				//====================アイテム清
				if (GUILayout.Button("Use\nMissile", this.boxStyle, GUILayout.Width(Screen.width * 0.18f), GUILayout.Height(Screen.height * 0.1f))) {
					SingletonGameobject<MagicMissileController>.instance.Fire();
				}
				
				if (GUILayout.Button("Use\nHint", this.boxStyle, GUILayout.Width(Screen.width * 0.18f), GUILayout.Height(Screen.height * 0.1f))) {
					if (gameManager) {
						gameManager.UseFreeHint();
					}
					this.CloseGUI();
				}
				
				if (GUILayout.Button("Use\nShuffle", this.boxStyle, GUILayout.Width(Screen.width * 0.18f), GUILayout.Height(Screen.height * 0.1f))) {
					if (gameManager) {
						gameManager.UseFreeShuffle(false);
					}
				}
				
				if (GUILayout.Button("Use\nHammer", this.boxStyle, GUILayout.Width(Screen.width * 0.18f), GUILayout.Height(Screen.height * 0.1f))) {
					if (gameManager) {
						gameManager.UseFreeHammer();
					}
					this.CloseGUI();
				}
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndArea();
	}
}
