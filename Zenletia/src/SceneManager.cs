/*
 * Keeps one scene-wide UI controller that stacks overlay layers and moves a shared dim panel to
 * sit just under the top layer. It also handles the Android back key, app pause and resume, scene
 * fades and a screen-sleep lock. ShowLayer finds or loads a layer through GetLayer, optionally
 * releases older stack entries, and hands it to SetCurrentLayer, which records it, re-dims and
 * initializes it. HideLayer pops the top entry and, once its release callback runs, re-dims under
 * the new top; while onPlayAnim is set, further show and hide calls are dropped. GoToScene clears
 * the stack, stores the target in SharedData and starts a black fade in OnGUI that loads the Intro
 * or Loading scene once fully opaque, while the sleep-lock count lives in SharedData so Push and
 * Pop pair up across scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using Zenletia.Common;
using Zenletia.Support;
using Zenletia.Model;
using Zenletia.Game;
using Zenletia.World;

public class SceneManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; other code reaches the live controller through it.
    /// </summary>
    public static SceneManager instance = null;

    /// <summary>
    /// When assigned, Awake shows this layer by name with HidePrevLayerType.ONE, so it becomes the
    /// first stack entry.
    /// </summary>
    public Zenletia.Support.LayerManager initLayer;
    /// <summary>
    /// Parent under which GetLayer instantiates layers loaded from asset bundles.
    /// </summary>
    public GameObject layerParent;
    /// <summary>
    /// Panel whose depth and sorting layer are moved so it sits one depth below the top layer, just
    /// beneath the loading overlay, or out of the way at depth -1.
    /// </summary>
    public GameObject dim;
    /// <summary>
    /// Loading overlay; while it is active, the back key is ignored.
    /// </summary>
    public GameObject loading;
    /// <summary>
    /// Touch-blocking object switched on by DisableTouchScreen and off by EnableTouchScreen.
    /// </summary>
    public GameObject disable;

    /// <summary>
    /// Busy flag for layer transitions: ShowLayer and HideLayer set it and do nothing while it is
    /// already set; HideLayer's release callback clears it.
    /// </summary>
    [HideInInspector] public bool onPlayAnim;
    /// <summary>
    /// Marks that a back-key action is in progress or, in Ingame, that the pause screen is open;
    /// see Update.
    /// </summary>
    [HideInInspector] public bool backButtonPressed;

    private bool backButtonEnabled = true;
    /// <summary>
    /// When false, the back key does nothing at all in World and QuestWorld, regardless of
    /// backButtonEnabled.
    /// </summary>
    private bool backButtonEnabledForStartGame = true;

    /// <summary>
    /// Seconds after an accepted back press during which further presses are ignored.
    /// </summary>
    private const float touchDuration = 2.0f;
    /// <summary>
    /// While set, resuming the app skips the server refresh in OnApplicationPause.
    /// </summary>
    private bool isProcessIAP = false;
    /// <summary>
    /// While set, resuming in Intro does not restart the Intro scene.
    /// </summary>
    private bool isProcessLogin = false;

    /// <summary>
    /// Time.time of the last back press that passed the scene and loading checks in Update.
    /// </summary>
    private float beforeTouchTime;

    /// <summary>
    /// Counted in realtime seconds by RevertSleepTimeoutToSystemSetting.
    /// </summary>
    private const int revertSleepTime = 30; // Sleep時間を戻すまでの時間

    /// <summary>
    /// Depth of the panel last dimmed by ShowDim; HideLoading puts the dim one below it again.
    /// </summary>
    private int currentLayerDepth = -1;
    /// <summary>
    /// Layer stack whose last element is the top, visible layer. SetCurrentLayer is the only place
    /// that adds, and it removes an existing entry first, so a layer appears at most once.
    /// </summary>
    private List<Zenletia.Support.LayerManager> layerManagerHistories;
    private Zenletia.Support.LayerManager currentLayer;
    /// <summary>
    /// Shared between ShowLayer and HideLayer; the release callbacks read this field when they run,
    /// not a value captured at call time.
    /// </summary>
    private Zenletia.Support.LayerManager prevLayer;

    /// <summary>
    /// Asset bundle names GetLayer searches in order. Awake removes the active scene name and
    /// writes it into slot 0, so the active scene is searched first: in World this becomes World,
    /// Ingame, QuestWorld, Tutorial, notice, battle; in an unlisted scene such as Intro only the
    /// empty first slot is replaced.
    /// </summary>
    private List<string> scenes = new List<string>() { string.Empty, "World", "Ingame", "QuestWorld", "Tutorial", "notice", "battle" };

    /// <summary>
    /// Dim's sorting layer name saved by ShowLoading and put back by HideLoading.
    /// </summary>
    private string loadingDimSortingLayerTemp;

    /// <summary>
    /// World particle systems stopped by HideWorldParticles and restarted, then forgotten, by
    /// RestoreWorldParticles.
    /// </summary>
    private List<ParticleSystem> pausedParticles = new List<ParticleSystem>();

    /// <summary>
    /// Floor for UIRoot.manualHeight set in Awake.
    /// </summary>
    private const int lessHeight = 1080;

    /// <summary>
    /// Fade state read by OnGUI: isFading turns the overlay on, alpha is its opacity from 0 to 1,
    /// and the 1x1 texture is created on first draw.
    /// </summary>
    private bool isFading = false;
    private FADE_MODE fadeMode;
    private float alpha;
    private Texture2D fadeTexture;

    /// <summary>
    /// How many stack entries ShowLayer releases before showing the new layer: none, the top one,
    /// the top two, or all of them.
    /// </summary>
    public enum HidePrevLayerType
    {
        NONE,
        ONE,
        TWO,
        ALL
    }

    public static class DISABLE_TOUCH_SCREEN_LAYER_INDEX
    {
        public const int LAYER = 10;
    }

    /// <summary>
    /// IN lowers alpha to 0, OUT raises it to 1 and then loads a scene, WAIT holds alpha where it
    /// is.
    /// </summary>
    private enum FADE_MODE
    {
        IN,
        OUT,
        WAIT
    }


    private void Awake()
    {
        // Ingame starts without the fade-in; every other scene fades in from black.
        if (this.GetActiveUnitySceneName() != "Ingame")
        {
            this.StartFadeIn();
        }

        this.layerManagerHistories = new List<Zenletia.Support.LayerManager>();

        // deviceAspect is height divided by width, so the branch below runs when that ratio is
        // under 16/9.
        float baseAspect = (16.0f / 9.0f);
        float deviceAspect = (float)Screen.height / (float)Screen.width;

		if (baseAspect > deviceAspect)
		{
			float nowHeight = deviceAspect * 720;

			// Scales 720 by the ratio and clamps to at least lessHeight: a ratio of 1.333 gives
			// 960, so manualHeight becomes 1080, while 1.7 gives 1224.
			GetComponent<UIRoot>().manualHeight = nowHeight < lessHeight ? lessHeight : (int)nowHeight;
			
			if (this.GetActiveUnitySceneName() == "World")
			{

				// Anchors the left and right menus inward. For a ratio of 1.333 with manualHeight
				// 1080: deviceResolution is 960 and position 0.5 - 288/960 = 0.2; 921600/1080 is
				// integer division giving 853, so xPos = ((960 - 853)/2)/960, about 0.0557, and
				// the offsets become about +0.144 and -0.144.
				float deviceResolution = 1280 / deviceAspect;

				float position = (0.5f - (288f / deviceResolution));

				float xPos = (((deviceResolution - (921600 / this.GetComponent<UIRoot>().manualHeight)) / 2f) / deviceResolution);
					
				position -= xPos;

				this.transform.FindChild("Menu/Left").GetComponent<UIAnchor>().relativeOffset.x = position;
				this.transform.FindChild("Menu/Right").GetComponent<UIAnchor>().relativeOffset.x = -position;
			}
		}
        // The instance is published before the initial layer is shown.
        SceneManager.instance = this;
        
        if (initLayer)
        {
            this.ShowLayer(initLayer.name, SceneManager.HidePrevLayerType.ONE, null);
        }

        this.scenes.Remove(this.GetActiveUnitySceneName());
        this.scenes[0] = this.GetActiveUnitySceneName();

    }

    private void Start()
    {
        // Makes each child anchor reposition itself now that Awake may have changed manualHeight.
        foreach (UIAnchor anchor in this.transform.GetComponentsInChildren<UIAnchor>())
        {
            anchor.ScreenSizeChanged();
        }

        if (this.GetActiveUnitySceneName() == "Intro" ||
                this.GetActiveUnitySceneName() == "Loading" ||
                this.GetActiveUnitySceneName() == "Ingame" ||
                this.GetActiveUnitySceneName() == "Battle")
        {
            // One lock is held through a run of these scenes and released in the first scene
            // outside them.
            if (SharedData.instance.screenLockPreventCount == 0)
            {
                // Entering the run from a scene outside it takes the single lock.
                this.PushScreenLockPrevent();
            }
        }
        else if (SharedData.instance.screenLockPreventCount > 0)
        {
            // Gives back the lock taken earlier; when the count reaches zero, the 30-second revert
            // to the system sleep setting starts.
            this.PopScreenLockPrevent();
        }
    }

    private void OnDestroy()
    {
        SceneManager.instance = null;
    }


    private void Update()
    {
        // The back key arrives as KeyCode.Escape and is handled on Android only.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {

                if ((this.GetActiveUnitySceneName() == "Intro") ||
                    (this.GetActiveUnitySceneName() == "Loading") ||
                    (this.GetActiveUnitySceneName() == "Tutorial"))
                {
                    return;
                }

                if (this.loading.activeSelf)
                {
                    return;
                }
                // Debounce: after an accepted press at 10.0 s, a press at 11.5 s is dropped (1.5
                // is within 2) and one at 12.1 s is accepted. Dropped and earlier-rejected presses
                // do not move beforeTouchTime.
                if (Time.time - this.beforeTouchTime <= touchDuration)
                {
                    return;
                }
                this.beforeTouchTime = Time.time;
                // In Ingame there is no back action during the transition, stop, clear or fail
                // states.
                if (this.GetActiveUnitySceneName() == "Ingame")
                {
                    // Readyageからしか遷移できないようにする。
                    if ((
                            this.transform.Find("GameManager").GetComponent<TimeManager>().IsTransition() ||
                            this.transform.Find("GameManager").GetComponent<TimeManager>().IsStop() ||
                            this.transform.Find("GameManager").GetComponent<TimeManager>().IsClear() ||
                            this.transform.Find("GameManager").GetComponent<TimeManager>().IsFail()
                            ))
                    {
                        return;
                    }

                    // In Ingame the back key toggles: the first press pauses, and a press while
                    // backButtonPressed is set closes the top layer and resumes. The flag is
                    // set by the pause UI (PauseLayer), since it is not set on this path.
                    if ((this.transform.Find("GameManager").GetComponent<TimeManager>().IsPlay() || this.transform.Find("GameManager").GetComponent<TimeManager>().IsPause()))
                    {
                        if (!this.backButtonPressed)
                        {
                            this.transform.Find("GameManager").GetComponent<GameManager>().Pause();
                        }
                        else
                        {
                            // Continue runs only after the top layer's release finishes; if a
                            // transition is already busy, HideLayer drops the call and the game is
                            // not continued.
                            SceneManager.instance.HideLayer(delegate
                            {
                                this.transform.Find("GameManager").GetComponent<GameManager>().Continue(true);
                            });
                        }
                        return;
                    }
                }

                // Only World and QuestWorld get layer-stack back navigation and the quit prompt.
                if ((this.GetActiveUnitySceneName() == "QuestWorld") ||
                        (this.GetActiveUnitySceneName() == "World"))
                {
                    if (!this.backButtonEnabledForStartGame)
                    {
                        return;
                    }

                    // The flag keeps a second back action from starting before this one is
                    // handled; on the layer path it is cleared right after, on the quit path only
                    // by the popup's cancel callback.
                    if (!this.backButtonPressed && this.backButtonEnabled)
                    {
                        this.backButtonPressed = true;

                        SceneManager.HidePrevLayerType htype = SceneManager.HidePrevLayerType.NONE;
                        if (this.layerManagerHistories.Count > 0)
                        {
                            Zenletia.Support.LayerManager hLayer = this.layerManagerHistories[this.layerManagerHistories.Count - 1];

                            if (hLayer != null)
                            {

                                // Layers without isNextAction are popped and their backBtn runs
                                // after release; layers with it keep their place and backBtn is
                                // called directly.
                                if (!hLayer.isNextAction)
                                {
                                    SceneManager.instance.HideLayer(hLayer.backBtn);

                                    // HideLayer removes the entry synchronously, so a count of
                                    // zero here means the last layer was just popped, and the BGM
                                    // is restored.
                                    if (this.layerManagerHistories.Count <= 0)
                                    {
                                        SoundManager.instance.RestoreBGM();
                                    }
                                }
                                else
                                {
                                    hLayer.backBtn();
                                }
                            }
                            else
                            {
                                SceneManager.instance.HideLayer(null);
                            }

                            this.backButtonPressed = false;
                        }
                        else
                        {
                            if (this.layerManagerHistories.Count <= 0)
                            {
                                // With no layers open, the quit confirmation is shown without
                                // releasing anything (htype is NONE); OK quits the application.
                                SceneManager.instance.ShowPopup(PopupLayer.PopupType.APPLICATION_QUIT, htype, ScriptLocalization.Get("Text.Question.Quit"), UIWidget.Pivot.Center, () =>
                                {
                                    Application.Quit();
                                }, () =>
                                {
                                    // Cancel clears the flag so the next back press is handled; in
                                    // World the dim is also reset to depth -1 when a
                                    // worldNavigateLayer exists.
                                    backButtonPressed = false;

                                    if (GetActiveUnitySceneName() == "World")
                                    {
                                        if (Zenletia.World.WorldInitializer.instance.menu.worldNavigateLayer != null)
                                        {
                                            ChangeDimDepth(-1);
                                        }
                                    }
                                });
                            }
                        }
                    }
                    else
                    {
                        // A press while the flag is set or back is disabled only clears the flag,
                        // so the following press is handled normally.
                        backButtonPressed = false;
                    }

                }
            }
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // All pause and resume handling, including the local push update, is skipped in the battle
        // world.
        if (!Zenletia.Support.ZenleTiaUtils.IsBattleWorld())
        {
            if (pause)
            {
                if (this.GetActiveUnitySceneName() == "Ingame")
                {
                    // Only a game that is playing is paused; other states are left alone.
                    if (this.transform.Find("GameManager").GetComponent<TimeManager>().IsPlay())
                    {
                        this.transform.Find("GameManager").GetComponent<GameManager>().Pause();
                    }
                }
            }
            else
            {
                // Resuming outside Intro and Loading refreshes state from the server unless an IAP
                // or SNS login is in progress.
                if ((this.GetActiveUnitySceneName() != "Intro") &&
                        (this.GetActiveUnitySceneName() != "Loading"))
                {
                    if (!this.isProcessIAP && SingletonGameobject<SNS>.instance.SnsState != Zenletia.Support.SNS_.SnsState.Logining)
                    {
                        if (this.GetActiveUnitySceneName() == "World")
                        {
                            // World re-requests world data with the current pet and costume
                            // hashes; success repositions the menu, and any API error sends the
                            // player back to Intro with its animation skipped.
                            Hashtable postParam = new Hashtable();
                            postParam.Add("petHash", PetInspector.instance.petHash);
                            postParam.Add("costumeHash", CostumeInspector.instance.costumeHash);

                            ApiRequest
                                .World(postParam)
                                .Call((result) =>
                                {
                                    this.transform.FindChild("Menu").GetComponent<Menu>().SetPosition(result);
                                }, (ApiErrorType apiErrorType) =>
                                {

                                    SharedData.instance.skipIntroAnimation = true;
                                    SceneManager.instance.GoToScene("Intro", null);
                                });
                        }
                        else if (this.GetActiveUnitySceneName() == "Ingame")
                        {
                            // Ingame sends CreateHeart after a half-second delay; the remaining
                            // scenes here send it at once.
                            this.StartCoroutine(this.WaitResumeIngame());
                        }
                        else
                        {
                            ApiRequest.CreateHeart().Call();
                        }

                    }
                    else
                    {
                        // バトルワールドへのデフォルト遷移を復活させる為にReloadで処理する
                        // タイトルに戻るとロード中かつConnectionBeforeで遷移できなくなってしまう
                        if (this.GetActiveUnitySceneName() == "Battle")
                        {
                            this.LoadUnityScene(this.GetActiveUnitySceneName());
                        }
                    }
                }
                else if (this.GetActiveUnitySceneName() == "Intro")
                {
                    // Resuming in Intro restarts Intro unless a login is in progress;
                    // skipIntroAnimation is set either way.
                    SharedData.instance.skipIntroAnimation = true;
                    if (!this.isProcessLogin)
                    {
                        SceneManager.instance.GoToScene("Intro", null);
                    }
                }

            }

            // Runs on both pause and resume, passing the pause flag along.
            LocalPushManager.UpdateLocalPush(pause);
        }
    }

    private void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Delays the CreateHeart request by 0.5 seconds of scaled game time.
    /// </summary>
    private IEnumerator WaitResumeIngame()
    {
        yield return new WaitForSeconds(0.5f);
        ApiRequest.CreateHeart().Call();
    }

    /// <summary>
    /// Opens the dialogue above the current stack; returns null when ShowLayer returns null, for
    /// example when the layer is debug-locked or a transition is busy.
    /// </summary>
    public DialogueWindowBase ShowDialogue(string prefabName)
    {
        Zenletia.Support.LayerManager layerManager = this.ShowLayer(prefabName, SceneManager.HidePrevLayerType.NONE, null);
        return layerManager != null ? layerManager.GetComponent<DialogueWindowBase>() : null;
    }

    public Zenletia.Support.LayerManager ShowPopup(PopupLayer.PopupType popupType, SceneManager.HidePrevLayerType hidePrevLayerType, string msg, UIWidget.Pivot pivot = UIWidget.Pivot.Center, Action okCallback = null, Action cancelCallback = null)
    {
        // Initialize of the popup layer receives these in this order: message, popup type, OK
        // callback, cancel callback, pivot.
        return this.ShowLayer("PopupLayer", hidePrevLayerType, new object[] { msg, popupType, okCallback, cancelCallback, pivot });
    }

    public Zenletia.Support.LayerManager ShowLayer(string name, SceneManager.HidePrevLayerType hidePrevLayerType, params object[] param)
    {
        // A debug lock on this layer name makes the call a no-op that returns null.
        if (DebugLock.instance != null && DebugLock.instance.IsLayerLock(name))
        {
            return null;
        }

        Zenletia.Support.LayerManager layerActivated = null;

        // While another show or hide is in progress the request is dropped and null is returned.
        if (this.onPlayAnim == false)
        {
            this.onPlayAnim = true;

            // NONE keeps the current top open; it receives OnDeactivated before the new layer is
            // added above it.
            if (hidePrevLayerType == SceneManager.HidePrevLayerType.NONE)
            {
                if (0 < layerManagerHistories.Count)
                {
                    this.prevLayer = this.layerManagerHistories[this.layerManagerHistories.Count - 1];
                    if (null != this.prevLayer)
                    {
                        if (this.prevLayer.OnDeactivated != null)
                            this.prevLayer.OnDeactivated();
                    }
                }
                layerActivated = this.GetLayer(name);

                if (prevLayer != null)
                {
                    // Above a popup, the new layer's panel gets a depth one higher than the
                    // popup's, so popup depth 30 gives 31.
                    PopupLayer pLayer = this.prevLayer as PopupLayer;
                    if (pLayer != null)
                    {
                        layerActivated.GetComponent<UIPanel>().depth = pLayer.GetComponent<UIPanel>().depth + 1;
                    }
                }
                SetCurrentLayer(layerActivated, param);

            }
            else
            {
                if (layerManagerHistories.Count > 0)
                {
                    // Releases from the top down. With stack A, B, C and TWO: C is released with
                    // an empty callback, then the new layer is fetched and kept inactive while B
                    // is released; B's callback fires B.OnDeactivated and only then
                    // SetCurrentLayer, leaving A and the new layer. ALL releases every entry.
                    int releaseCount = 0;
                    if (hidePrevLayerType == SceneManager.HidePrevLayerType.ONE)
                    {
                        releaseCount = 1;
                    }
                    else if (hidePrevLayerType == SceneManager.HidePrevLayerType.TWO)
                    {
                        releaseCount = 2;
                    }
                    else
                    {
                        releaseCount = layerManagerHistories.Count;
                    }

                    while (releaseCount > 0)
                    {
                        prevLayer = layerManagerHistories[layerManagerHistories.Count - 1];
                        layerManagerHistories.Remove(prevLayer);
                        releaseCount--;

                        if (releaseCount == 0)
                        {
                            layerActivated = this.GetLayer(name);
                            // Kept inactive so nothing of it shows until the last release
                            // completes; SetCurrentLayer runs only in that callback.
                            layerActivated.gameObject.SetActive(false);

                            prevLayer.Release(() =>
                            {
                                // Reads the prevLayer field at callback time, which holds the last
                                // entry popped by this loop.
                                if (prevLayer != null)
                                {
                                    if (prevLayer.OnDeactivated != null)
                                        prevLayer.OnDeactivated();
                                }
                                SetCurrentLayer(layerActivated, param);
                            });
                        }
                        else
                        {
                            prevLayer.Release(() => { });
                        }
                    }
                }
                else
                {
                    if (0 < layerManagerHistories.Count)
                    {
                        this.prevLayer = this.layerManagerHistories[this.layerManagerHistories.Count - 1];
                        if (null != this.prevLayer)
                        {
                            if (this.prevLayer.OnDeactivated != null)
                                this.prevLayer.OnDeactivated();
                        }
                    }
                    // With nothing to release, the layer is shown at once, without the popup depth
                    // adjustment.
                    layerActivated = this.GetLayer(name);
                    SetCurrentLayer(layerActivated, param);
                }
            }
        }

        return layerActivated;
    }

    /// <summary>
    /// Scans for the layer and removes it by reference; a layer not in the stack leaves the stack
    /// unchanged.
    /// </summary>
    private void RemoveFromHistory(Zenletia.Support.LayerManager layer)
    {
        int removeNum = -1;
        for (int i = 0; i < this.layerManagerHistories.Count; ++i)
        {
            if (layer == this.layerManagerHistories[i])
            {
                removeNum = i;
            }
        }

        if (removeNum != -1)
            this.layerManagerHistories.Remove(layer);
    }

    /// <summary>
    /// Records the layer as the new top, then dims, unblocks touch and initializes it. The stack
    /// must be updated first because ShowDim picks its sorting layer from the stack size.
    /// </summary>
    private void SetCurrentLayer(Zenletia.Support.LayerManager layer, object[] param)
    {
        // Moves an already-listed layer to the top instead of adding a duplicate.
        RemoveFromHistory(layer);
        this.layerManagerHistories.Add(layer);

        this.ShowDim(layer);

        this.EnableTouchScreen();

        layer.Initialize(param);
    }

    /// <summary>
    /// Looks first for an existing child under Layers, then loads the prefab from the asset bundles
    /// in scenes order; the first bundle that has it wins, and its copy is parented to layerParent
    /// and wrapped by LayerManagerFactory. Returns null if neither lookup finds it.
    /// </summary>
    private Zenletia.Support.LayerManager GetLayer(string name)
    {
        Zenletia.Support.LayerManager layer = null;

        Transform trans = this.transform.FindChild("Layers/" + name);
        if (trans != null)
        {
            layer = trans.GetComponent<Zenletia.Support.LayerManager>();
        }
        else
        {
            GameObject layerObj;
            foreach (string sname in this.scenes)
            {
                layerObj = AssetBundleManager.instance.LoadFrom<GameObject>(sname, name, true);
                if (layerObj != null)
                {

                    layerObj = NGUITools.AddChild(layerParent, layerObj);
                    layer = LayerManagerFactory.GenerateLayerManager(name, layerObj);
                    break;
                }
            }
        }

        return layer;
    }

    public string GetSortingLayerName()
    {
        // Sorting layer named from the stack size: with two layers open this returns "Layer3".
        return string.Format(("Layer" + GetNextSortingLayerNumber()));
    }

    public int GetNextSortingLayerNumber()
    {
        return layerManagerHistories.Count + 1;
    }

    public int GetPrevSortingLayerNumber()
    {
        // One less than the stack size; -1 when the stack is empty.
        return layerManagerHistories.Count - 1;
    }

    /// <summary>
    /// Pops the top layer at once and lets its Release run; the callback clears onPlayAnim, re-dims
    /// under the new top or hides the dim, then runs action. With an empty stack only the busy flag
    /// is cleared and action is never called; while busy, the whole call is dropped.
    /// </summary>
    public void HideLayer(Action action = null)
    {
        if (this.onPlayAnim == false)
        {
            this.onPlayAnim = true;

            int layerIndex = layerManagerHistories.Count - 1;

            if (layerIndex >= 0)
            {
                currentLayer = layerManagerHistories[layerIndex];
                layerManagerHistories.Remove(currentLayer);

                currentLayer.Release(() =>
                {
                    this.onPlayAnim = false;

                    if (layerManagerHistories.Count > 0)
                    {
                        layerIndex = layerManagerHistories.Count - 1;
                        if (layerIndex >= 0)
                        {
                            this.prevLayer = this.layerManagerHistories[this.layerManagerHistories.Count - 1];
                        }
                        // Stack entries may be null; a null top hides the dim instead.
                        if (this.prevLayer != null)
                        {
                            this.ShowDim(this.prevLayer);
                        }
                        else
                        {
                            this.HideDim();
                        }
                    }
                    else
                    {
                        this.HideDim();
                    }

                    if (action != null)
                        action();
                });
            }
            else
            {
                this.onPlayAnim = false;
            }

            // レイヤーが非表示になった場合に、次の表示レイヤーにイベントを発行する
            Zenletia.Support.LayerManager activateLayer = this.GetToppestLayer();
            // Because the pop above is synchronous, the new top gets OnActivatedFromBack
            // immediately, before the release callback runs.
            if (null != activateLayer)
            {
                if (activateLayer.OnActivatedFromBack != null)
                    activateLayer.OnActivatedFromBack();
            }
        }

    }


    /// <summary>
    /// Puts the dim one depth below the given layer's panel, adding a UIPanel if the layer lacks
    /// one; layer depth 5 gives dim depth 4. With layers open, the dim also moves to sorting layer
    /// "Layer" plus stack size plus one, at order -10. World particles are hidden first.
    /// </summary>
    private void ShowDim(Zenletia.Support.LayerManager layer)
    {
        this.HideWorldParticles();
        if (null == layer.GetComponent<UIPanel>())
        {
            layer.gameObject.AddComponent<UIPanel>();
        }

        UIPanel dimPanel = dim.GetComponent<UIPanel>();
        UIPanel activeLayerPanel = layer.GetComponent<UIPanel>();

        this.currentLayerDepth = activeLayerPanel.depth;
        dimPanel.depth = this.currentLayerDepth - 1;
        if (this.layerManagerHistories.Count > 0)
        {
            dimPanel.sortingLayerName = "Layer" + GetNextSortingLayerNumber();
            dimPanel.sortingOrder = -10;
        }
    }

    /// <summary>
    /// Overrides only the depth; the next ShowDim, HideDim or HideLoading sets it again.
    /// </summary>
    public void ChangeDimDepth(int depth)
    {
        dim.GetComponent<UIPanel>().depth = depth;
    }

    public int GetDimDepth()
    {
        return dim.GetComponent<UIPanel>().depth;
    }

    /// <summary>
    /// Moves the dim to depth -1 and restarts the hidden world particles; its sorting layer follows
    /// the stack size, or becomes Default when the stack is empty.
    /// </summary>
    private void HideDim()
    {
        dim.GetComponent<UIPanel>().depth = -1;
        UIPanel dimPanel = dim.GetComponent<UIPanel>();

        if (this.layerManagerHistories.Count > 0)
        {
            dimPanel.sortingLayerName = "Layer" + GetNextSortingLayerNumber();
            dimPanel.sortingOrder = -10;
        }
        else
        {
            dimPanel.sortingLayerName = "Default";
            dimPanel.sortingOrder = -10;
        }
        this.RestoreWorldParticles();
    }

    /// <summary>
    /// Acts only in World and QuestWorld; each tagged object whose particle system is playing is
    /// recorded once, stopped and deactivated. FindGameObjectsWithTag returns only active objects,
    /// so ones already hidden are not found again.
    /// </summary>
    public void HideWorldParticles()
    {
        if (GetActiveUnitySceneName() == "World" || GetActiveUnitySceneName() == "QuestWorld")
        {
            foreach (GameObject obj in GameObject.FindGameObjectsWithTag("WorldParticle"))
            {
                ParticleSystem par = obj.GetComponent<ParticleSystem>();

                if (par != null && par.isPlaying)
                {
                    if(!pausedParticles.Contains(par))
                        pausedParticles.Add(par);

                    par.Stop();
                    par.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Reactivates and replays every recorded system that still exists, then clears the record.
    /// </summary>
    public void RestoreWorldParticles()
    {
        foreach (ParticleSystem par in pausedParticles)
        {
            if (par != null)
            {
                par.gameObject.SetActive(true);
                par.Play();
            }
        }

        pausedParticles.Clear();
    }

    /// <summary>
    /// Shows the overlay on sorting layer "Layer" plus stack size plus one, at order 20, and puts
    /// the dim directly beneath it (same sorting layer, order 19, depth one less), saving the dim's
    /// previous sorting layer for HideLoading.
    /// </summary>
    public void ShowLoading()
    {
        if (this.loading != null)
        {
            this.loading.SetActive(true);

            UIPanel dimPanel = dim.GetComponent<UIPanel>();
            UIPanel loadingPanel = loading.GetComponent<UIPanel>();
            dimPanel.depth = loadingPanel.depth - 1;

            loadingPanel.sortingLayerName = "Layer" + this.GetNextSortingLayerNumber();
            loadingPanel.sortingOrder = 20;

            this.loadingDimSortingLayerTemp = dimPanel.sortingLayerName;

            dimPanel.sortingLayerName = loadingPanel.sortingLayerName;
            dimPanel.sortingOrder = 19;
        }
    }

    /// <summary>
    /// Same as the overload above, with the sorting layer number chosen by the caller; 3 gives
    /// "Layer3".
    /// </summary>
    public void ShowLoading(int layerNumber)
    {
        if (this.loading != null)
        {
            this.loading.SetActive(true);

            UIPanel dimPanel = dim.GetComponent<UIPanel>();
            UIPanel loadingPanel = loading.GetComponent<UIPanel>();
            dimPanel.depth = loadingPanel.depth - 1;

            loadingPanel.sortingLayerName = "Layer" + layerNumber;
            loadingPanel.sortingOrder = 20;

            this.loadingDimSortingLayerTemp = dimPanel.sortingLayerName;

            dimPanel.sortingLayerName = loadingPanel.sortingLayerName;
            dimPanel.sortingOrder = 19;
        }
    }

    /// <summary>
    /// Reverses ShowLoading: the dim depth goes to -1 with no layers open, otherwise back one below
    /// the last dimmed layer, and the dim's saved sorting layer is restored at order -10.
    /// </summary>
    public void HideLoading()
    {
        if (this.loading != null)
        {
            this.loading.SetActive(false);

            UIPanel dimPanel = dim.GetComponent<UIPanel>();
            UIPanel loadingPanel = loading.GetComponent<UIPanel>();
            dimPanel.depth = this.layerManagerHistories.Count == 0 ?
                -1 : this.currentLayerDepth - 1;

            loadingPanel.sortingLayerName = "Default";
            loadingPanel.sortingOrder = 0;

            dimPanel.sortingLayerName = loadingDimSortingLayerTemp;
            dimPanel.sortingOrder = -10;
        }
    }

    /// <summary>
    /// Resets both the dim's sorting layer and the saved name to Default, so a following
    /// HideLoading also restores Default.
    /// </summary>
    public void InitDim()
    {
        UIPanel dimPanel = dim.GetComponent<UIPanel>();
        dimPanel.sortingLayerName = "Default";
        dimPanel.sortingOrder = -10;

        this.loadingDimSortingLayerTemp = "Default";
    }

    /// <summary>
    /// Turns on the touch blocker and puts the dim at sorting order 0; a positive sortingLayer also
    /// moves the dim to "Layer" plus that number, while 0 keeps its current sorting layer. Returns
    /// this for chaining.
    /// </summary>
    public SceneManager DisableTouchScreen(int sortingLayer = 0)
    {
        UIPanel dimPanel = dim.GetComponent<UIPanel>();
        dimPanel.sortingOrder = 0;

        if (sortingLayer > 0)
        {
            dimPanel.sortingLayerName = string.Format("Layer{0}", sortingLayer);
        }

        this.disable.SetActive(true);
        return this;
    }

    /// <summary>
    /// SetCurrentLayer calls this for every shown layer, lifting any block set earlier, such as the
    /// one from GoToScene.
    /// </summary>
    public SceneManager EnableTouchScreen()
    {
        this.disable.SetActive(false);
        return this;
    }

    /// <summary>
    /// Top of the stack, or null when it is empty.
    /// </summary>
    public Zenletia.Support.LayerManager GetToppestLayer()
    {
        if (this.layerManagerHistories.Count > 0)
        {
            return this.layerManagerHistories[this.layerManagerHistories.Count - 1];
        }

        return null;
    }

    /// <summary>
    /// Drops the stack entries without releasing them, stores the preload callback and the current
    /// and next scene names in SharedData, blocks touch and starts the fade-out; the scene load
    /// itself happens in OnGUI once the screen is black.
    /// </summary>
    public void GoToScene(string sceneName, System.Action<System.Action> preloadApi = null)
    {
        this.layerManagerHistories.Clear();

        SharedData.instance.preloadApi = preloadApi;
        SharedData.instance.currentSceneName = GetActiveUnitySceneName();
        SharedData.instance.nextSceneName = sceneName;

        this.DisableTouchScreen();
        this.DimFadeOut();
    }

    /// <summary>
    /// バックボタンを有効に設定する
    /// GenericLayerControllerで使用したい為にstaticではない(SceneManager.instanceを介す）
    /// </summary>
    /// <returns>The back button enable.</returns>
    public bool SetBackButtonEnable()
    {
        // Update reads this only in World and QuestWorld, together with backButtonPressed.
        this.backButtonEnabled = true;
        return this.backButtonEnabled;
    }

    /// <summary>
    /// バックボタンを無効に設定する
    /// 必要に応じて使用して下さい
    /// </summary>
    /// <returns>The back button disable.</returns>
    public bool SetBackButtonDisable()
    {
        this.backButtonEnabled = false;
        return this.backButtonEnabled;
    }

    /// <summary>
    /// ステージ開始前にのみ有効なバックボタンを有効に設定する
    /// </summary>
    public void SetBackButtonEnableForStartGame()
    {
        this.backButtonEnabledForStartGame = true;
    }

    /// <summary>
    /// ステージ開始前にのみ有効なバックボタンを無効に設定する
    /// </summary>
    public void SetBackButtonDisableForStartGame()
    {
        this.backButtonEnabledForStartGame = false;
    }

    /// <summary>
    /// IAP処理中
    /// </summary>
    public void SetIsProcessIAP()
    {
        this.isProcessIAP = true;
    }

    /// <summary>
    /// IAP処理終了
    /// </summary>
    public void SetIsNotProcessIAP()
    {
        this.isProcessIAP = false;
    }

    public void SetIsProcessLogin()
    {
        // Read only when the app resumes in Intro.
        this.isProcessLogin = true;
    }

    public void SetIsNotProcessLogin()
    {
        this.isProcessLogin = false;
    }

    public bool IsExistLayer()
    {
        // True while at least one layer is in the stack.
        if (this.layerManagerHistories.Count > 0)
        {
            return true;
        }

        return false;
    }

    public GameObject FindGameObject(string path)
    {
        // The path must exist under this object; Transform.Find returns null otherwise, and
        // reading gameObject then throws.
        return this.transform.Find(path).gameObject;
    }

	//横方向にぶるぶる震えます
    public void ShakeScreen()
    {
        StartCoroutine(Shake());
    }

    /// <summary>
    /// Ping-pongs the UI camera between x -10 and 10 with 0.05-second legs for 0.2 seconds, about
    /// two full swings, then removes the tween and puts the camera back at the origin.
    /// </summary>
    IEnumerator Shake()
    {

        TweenPosition tp = GameObject.Find("UI Root/Camera").AddComponent<TweenPosition>();
        tp.from = new Vector3(-10, 0, 0);
        tp.to = new Vector3(10, 0, 0);
        tp.style = UITweener.Style.PingPong;
        tp.duration = 0.05f;
        tp.PlayForward();
        yield return new WaitForSeconds(0.2f);
        Destroy(tp);
        GameObject.Find("UI Root/Camera").transform.localPosition = Vector3.zero;
    }

    private string GetActiveUnitySceneName()
    {
        // The scene checks throughout this class compare against this name.
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    private void LoadUnityScene(string sceneName)
    {
        // Scene loads go through the MainController singleton rather than through Unity's scene
        // API directly.
        SingletonGameobject<MainController>.instance.LoadScene(sceneName);
    }

	// 画面遷移エフェクト
    private void DimFadeOut()
    {
        // Starts from transparent; OnGUI raises alpha and loads the next scene at full black.
        this.fadeMode = FADE_MODE.OUT;
        this.alpha = 0.0f;
        this.isFading = true;
    }

    private void StartFadeIn()
    {
        // Starts fully black; OnGUI lowers alpha until the overlay switches off.
        this.fadeMode = FADE_MODE.IN;
        this.alpha = 1.0f;
        this.isFading = true;
    }
    /// <summary>
    /// Draws a full-screen black texture at the current alpha and moves alpha by Time.deltaTime on
    /// each call, so at one call per frame a fade takes about a second.
    /// </summary>
    private void OnGUI()
    {
        if (this.isFading)
        {
            if (this.fadeTexture == null)
            {
                //1x1で新規Texture2Dを作成
                this.fadeTexture = new Texture2D(1, 1);
                this.fadeTexture.SetPixel(0, 0, Color.black);
                this.fadeTexture.Apply();
            }
            GUI.color = new Color(1, 1, 1, this.alpha);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), this.fadeTexture, ScaleMode.StretchToFill, true);

            if (this.fadeMode == FADE_MODE.OUT)
            {
                this.alpha = Mathf.Clamp01(this.alpha + Time.deltaTime);
                if (this.alpha >= 1.0f)
                {
                    // At full opacity, a null or Intro target loads Intro directly, clearing the
                    // target and skipping the intro animation; any other target goes through the
                    // Loading scene. isFading stays set, so the screen stays black.
                    if (SharedData.instance.nextSceneName == null || SharedData.instance.nextSceneName.Equals("Intro"))
                    {
                        SharedData.instance.nextSceneName = null;
                        SharedData.instance.skipIntroAnimation = true;
                        this.LoadUnityScene("Intro");
                    }
                    else
                    {
                        this.LoadUnityScene("Loading");
                    }
                }
            }
            else
            {
                // WAIT freezes alpha; the fade-in continues only after SetFadeModeToIn.
                if (this.fadeMode != FADE_MODE.WAIT)
                {
                    this.alpha = Mathf.Clamp01(this.alpha - Time.deltaTime);
                }
                if (this.alpha <= 0.0f)
                {
                    this.isFading = false;
                }
            }


        }
    }

    /// <summary>
    /// Holds the overlay at its current alpha; while held during a fade-out, no scene load happens.
    /// </summary>
    public void SetFadeModeToWait()
    {
        this.fadeMode = FADE_MODE.WAIT;
    }

    public void SetFadeModeToIn()
    {
        this.fadeMode = FADE_MODE.IN;
    }

    public void PushScreenLockPrevent()
    {
        // Only the step from 0 to 1 cancels a pending revert and disables sleep; later pushes just
        // count. StopCoroutine by name stops a coroutine this component started under that name.
        if (++SharedData.instance.screenLockPreventCount == 1)
        {
            // 以前の処理が残っていた場合はCoroutineを停止して、保存フラグも復帰してあげる。
            if (SharedData.instance.revertSleepTimeoutToSystemSettingPending)
            {
                this.StopCoroutine("RevertSleepTimeoutToSystemSetting");
                SharedData.instance.revertSleepTimeoutToSystemSettingPending = false;
            }

            // タッチ等での操作がない時にデバイスがスリープし、WiFi等の電波状態が悪くなる為、
            // 一時的に強制的にスリープ時間を無限にする
            UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
        }
    }

    public void PopScreenLockPrevent()
    {
        // Only the step to 0 schedules the revert, so any outstanding push keeps the screen awake.
        if (--SharedData.instance.screenLockPreventCount == 0)
        {
            // 一定時間後にSystemSettingに戻す（30sec.）
            SharedData.instance.revertSleepTimeoutToSystemSettingPending = true;
            this.StartCoroutine("RevertSleepTimeoutToSystemSetting");
        }
    }

    public System.Collections.IEnumerator RevertSleepTimeoutToSystemSetting()
    {
        // realtimeSinceStartup ignores Time.timeScale, so the 30 seconds run even while game time
        // is paused; afterwards the system sleep setting returns and the pending flag clears,
        // unless a Push stops this first.
        float waitUntil = UnityEngine.Time.realtimeSinceStartup + revertSleepTime;
        while (UnityEngine.Time.realtimeSinceStartup < waitUntil)
        {
            yield return null;
        }
        UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.SystemSetting;
        SharedData.instance.revertSleepTimeoutToSystemSettingPending = false;
    }
}
