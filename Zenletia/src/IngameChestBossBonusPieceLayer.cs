/*
 * Plays the reveal of one treasure fragment from a TreasurePieceResult: a chest statue rises and
 * opens to show the fragment, and when the result carries an unlock or a level-up, a gem panel
 * then drains a gauge into spinning fragments and plays an unlock or upgrade animation. Initialize
 * stores the result, and the Start coroutine waits for it, builds the chest, the fragment view and
 * the panel, and then shows the layer. From there, progress is driven by events from two Animators
 * (OnAnimationTrigger and OnInfoAnimationTrigger), by Update's auto-open timer and fragment
 * motion, and by Invoke-delayed methods. The shared isPlayingAnimation flag keeps the statue from
 * starting a second animation. Touch is disabled at the start and again by PlayShowAnimation, and
 * specific animation events re-enable it; the sequence ends with Close, which hands control to
 * ResultManager.NextStep.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using MessagePack;
using UnityEngine;

using Zenletia;
using Zenletia.Battle;
using Zenletia.Chat;
using Zenletia.Event;
using Zenletia.Game;
using Zenletia.Global;
using Zenletia.Model;
using Zenletia.Outgame;
using Zenletia.Notice;
using Zenletia.Support;
using Zenletia.Web;
using Zenletia.World;
using Zenletia.WorldMap;

/// <summary>
/// レイヤー
/// </summary>
public class IngameChestBossBonusPieceLayer : LayerManager
{
    /// <summary>
    /// Holds the gemstone UITextures made by CreateRotationGemStone. The rotating tween sits on
    /// each one's parent, which is how Update and CreateRotationGemStones reach it.
    /// </summary>
    List<GameObject> billboardObjects = new List<GameObject>();
    /// <summary>
    /// Used as the TweenRotation360 duration, so it is seconds per turn and a smaller value spins
    /// faster. Update lowers it from 3 toward 1 while fragments exist.
    /// </summary>
    float rotationSpeed = 3f;
    //セットアップ前の待機
    public override void Initialize(params object[] param)
    {
        base.Initialize(param);
        
        // Only a non-null TreasurePieceResult as the first argument, with the treasure book list
        // loaded, is accepted; anything else closes the layer and leaves treasurePieceResult null.
        if (param.Length > 0 && param[0] is TreasurePieceResult && param[0] != null && TreasureInspector.instance.treasureBookList != null)
          treasurePieceResult = (TreasurePieceResult)param[0];
        else
          Close();

        // This is set even on the Close path, which is why Start's wait also checks
        // treasurePieceResult.
        initialized = true;
    }

    IEnumerator Start () 
    {
        // Touch stays off until an animation event (ShowComplete, ScreenCoverComplete,
        // UnlockComplete or UpgradeComplete) calls EnableTouchScreen.
        if(SceneManager.instance != null)
        {
            SceneManager.instance.DisableTouchScreen(SceneManager.DISABLE_TOUCH_SCREEN_LAYER_INDEX.LAYER);
        }
        // Start can run before Initialize has been called, so it polls once per frame.
        while (!initialized || treasurePieceResult == null)
        {
            yield return null;
        }
        // The chest has to exist before any click or auto-open, because OnClickStatue and
        // ShowGemStone call into treasureChest.
        CreateTreasureChest(treasurePieceResult.boxType);
        //宝石情報をセットする
        CreateStone(treasurePieceResult.treasureId);
        
        InitializeGemPanel();
        Zenletia.Model.Treasure treasure = TreasureInspector.instance.GetTreasureByID(treasurePieceResult.treasureId);
        if (treasure != null){
            // NGUI color tags give the fragment name and the x1 suffix different colors, and [-]
            // ends the color.
            gemStoneNameLabel.text = string.Format("[fff000]{0} [ffffff]x1[-]", TreasureInspector.instance.GetTreasureFragmentName(treasurePieceResult.treasureId));
        }

        // Direction NONE and duration 0 ask Show to appear in place at once; its callback then
        // starts the statue animations.
        var ht = new Hashtable();
        ht.Add("direction", LayerManager.Direction.NONE);
        ht.Add("duration", 0f);
        Show(() => {
            RaiseStatue ();
            animationController.Play("Done");
        }, ht, false);

    }

    /// <summary>
    /// Every reference is resolved by a fixed child path. A renamed node makes Find return null,
    /// and the chained call then throws. Both event receivers are subscribed here, and those
    /// handlers drive the rest of the sequence.
    /// </summary>
    override protected void GetRefObject ()
    {
        gameManager = GameObject.Find ("GameManager").GetComponent<GameManager> ();
        Transform animationRoot = this.transform.Find("Center/AnimationRoot");
        Transform gemPanelInfo  = this.transform.Find("Center/GemPanel");

        title = animationRoot.Find("Texts/Found").GetComponent<UILabel>();
        objArrow = animationRoot.Find("Arrow").gameObject;
        chestPivot = animationRoot.Find("Statue/ShakeParent/ChestPivot").gameObject;
        animationController = animationRoot.GetComponent<Animator>();
        eventReceiver = animationController.gameObject.GetComponent<AnimationEventReceiver>();
        gemStoneTexture = animationRoot.Find("ResultGemStone/GemStone/GameObject").GetComponent<UITexture>();
        gemStoneTextureFront = animationRoot.Find("ResultGemStone/GemStone/GameObject2").GetComponent<UITexture>();
        remainGemStoneTexture = animationRoot.Find("ResultGemStone/Texts/RemainInfo/texture").GetComponent<UITexture>();
        remainGemStoneText = animationRoot.Find("ResultGemStone/Texts/RemainInfo/text").GetComponent<UILabel>();
        gemStoneNameLabel = animationRoot.Find("ResultGemStone/Texts/GenStoneName").GetComponent<UILabel>();
        eventReceiver.OnAnimationTrigger += OnAnimationTrigger;

        infoAnimationController = gemPanelInfo.GetComponent<Animator>();
        infoEventReceiver = gemPanelInfo.gameObject.GetComponent<AnimationEventReceiver>();
        gemTexture = gemPanelInfo.Find("Gem/Texture").GetComponent<UITexture>();
        progressbarGemStone = gemPanelInfo.Find("Progressbar/locked/gem_stone").GetComponent<UITexture>();
        gemGrade = gemPanelInfo.Find("Info/Grade").GetComponent<UITexture>();
        gemName = gemPanelInfo.Find("Info/name").GetComponent<UILabel>();
        gemStory = gemPanelInfo.Find("Info/story").GetComponent<UILabel>();
        gemLevelCurrent = gemPanelInfo.Find("Progressbar/unlocked/level_new/label").GetComponent<UILabel>();
        gemLevelNext = gemPanelInfo.Find("Progressbar/unlocked/level_next").GetComponent<UILabel>();
        gemPieceCount = gemPanelInfo.Find("Progressbar/label").GetComponent<UILabel>();
        ribbon = gemPanelInfo.Find("Ribbon").gameObject;
        progressbarLocked = gemPanelInfo.Find("Progressbar/locked").gameObject;
        progressbarUnlocked = gemPanelInfo.Find("Progressbar/unlocked").gameObject;
        progressbar = gemPanelInfo.Find("Progressbar").GetComponent<UIProgressBar>();
        rotationGemPivot = gemPanelInfo.Find("Gem/pivot").gameObject;
        rotationGemPrefab = gemPanelInfo.Find("Gem/pivot/p").gameObject;
        gemLock = gemPanelInfo.Find("Lock").gameObject;
    
        resultTitle = gemPanelInfo.Find("Text").GetComponent<UILabel>();

        infoEventReceiver.OnAnimationTrigger += OnInfoAnimationTrigger;
    }

    void CreateTreasureChest(TreasureBoxType type)
    {
        // The prefab comes from the "ingame" asset bundle, and NGUITools.AddChild parents the copy
        // under chestPivot so it moves with the statue's shake animation.
        GameObject chestPrefab = AssetBundleManager.instance.LoadFrom<GameObject>("ingame", "TreasureChest", true);
        GameObject treasureObject = NGUITools.AddChild(chestPivot, chestPrefab);
        treasureChest = treasureObject.GetComponent<IngameTreasureChest>();
        treasureChest.InitializeChest(type);
    }

    void CreateStone(string stoneID)
    {
        var treasure = TreasureInspector.instance.GetTreasureByID(stoneID);
        // The back texture is chosen by grade and the front by treasure id. Depth 250 against 300
        // keeps the fragment drawn over its background.
        gemStoneTexture.mainTexture = TreasureInspector.instance.GetTextureFragmentBackground(treasure.grade);
        gemStoneTexture.MakePixelPerfect();
        gemStoneTexture.depth = 250;

        gemStoneTextureFront.mainTexture = TreasureInspector.instance.GetTextureLarge(stoneID);
        gemStoneTextureFront.MakePixelPerfect();
        gemStoneTextureFront.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        gemStoneTextureFront.depth = 300;
		// The remaining-pieces icon reuses the front texture at half its scale (0.3 against 0.6).
		remainGemStoneTexture.mainTexture = gemStoneTextureFront.mainTexture;
		remainGemStoneTexture.MakePixelPerfect ();
		remainGemStoneTexture.transform.localScale = new Vector3(0.3f,0.3f,1);
		remainGemStoneTexture.depth = 300;

        // The remaining-pieces info only appears when the gain caused neither an unlock nor a
        // level-up. Level 0 uses the unlock text, levels 1 to 8 the level-up text, and higher
        // levels the max-level text; for example, level 5 with nextRemainPiece 3 formats the
        // LevelUp term with 3.
        if (!treasurePieceResult.openTreasureBox && !treasurePieceResult.levelUpgrade)
        {
            string strTitle;
			if (treasurePieceResult.level == 0){
				strTitle = string.Format (ScriptLocalization.Get ("Text.Ingame.FreamentNeed.Unlock"), treasurePieceResult.nextRemainPiece);
			} else {
				if (treasurePieceResult.level <= 8) {
					strTitle = string.Format(ScriptLocalization.Get("Text.Ingame.FreamentNeed.LevelUp") ,treasurePieceResult.nextRemainPiece );
				} else {
					strTitle = string.Format (ScriptLocalization.Get("Text.Ingame.FreamentNeed.MaxLevel") ,treasurePieceResult.nextRemainPiece );
				}
			}

            // An empty localized string leaves the label's existing text in place, but the label
            // is still shown.
            if (!string.IsNullOrEmpty(strTitle))
            {
                remainGemStoneText.text = strTitle;
            }
			remainGemStoneTexture.gameObject.SetActive(true);
			remainGemStoneText.gameObject.SetActive(true);
        }
		else
		{
			remainGemStoneTexture.gameObject.SetActive(false);
			remainGemStoneText.gameObject.SetActive(false);
		}
    }
    /// <summary>
    /// Puts the panel into its state before this piece arrived, which PlayShowAnimation later
    /// animates forward. The level shows as level-1, the gauge sits at 0.92 and the count at one
    /// short of full; for example, oldLevelMaxPiece 10 shows "9/10".
    /// </summary>
    void InitializeGemPanel()
    {
        var stoneID = treasurePieceResult.treasureId;
        var treasure = TreasureInspector.instance.GetTreasureByID(stoneID);

        string titleText = null;
        // Any other box type leaves the title's localize term as it is.
        switch (treasurePieceResult.boxType)
        {
            case TreasureBoxType.GOLD: titleText = "Text.Ingame.Treasure.Found.GoldChest"; break;
            case TreasureBoxType.SILVER: titleText = "Text.Ingame.Treasure.Found.SilverChest"; break;
            case TreasureBoxType.BRONZE: titleText = "Text.Ingame.Treasure.Found.BronzeChest"; break;
        }

        if (!string.IsNullOrEmpty(titleText))
        {
            title.GetComponent<I2.Loc.Localize>().Term = titleText;
        }

        gemTexture.mainTexture = TreasureInspector.instance.GetTextureLarge(stoneID);
        gemTexture.depth = 180;
        gemTexture.MakePixelPerfect();
        gemTexture.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
        // A locked gem is dimmed to 0.7 alpha, and the LockBroken event restores full alpha.
        if (treasurePieceResult.openTreasureBox)
        {
            gemTexture.color = new Color(1, 1, 1, 0.7f);
        }
        else
        {
            gemTexture.color = new Color(1, 1, 1, 1);
        }

        progressbarGemStone.mainTexture = TreasureInspector.instance.GetTextureFragment(stoneID);
        progressbarGemStone.depth = 180;
        progressbarGemStone.MakePixelPerfect();
        progressbarGemStone.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
        gemGrade.mainTexture = TreasureInspector.instance.GetTextureGrade(treasure.grade);
        gemGrade.depth = 200;
        gemGrade.MakePixelPerfect();

        gemName.text = TreasureInspector.instance.GetTreasureNameString(stoneID, true);
        // The skill text uses the previous level, clamped to at least 1, so level 1 gives Max(1,
        // 0) = 1.
        gemStory.text = TreasureInspector.instance.GetTreasureSkillString(stoneID, Mathf.Max(1, treasurePieceResult.level - 1));
        if (treasurePieceResult.openTreasureBox)
        {
            gemStory.color = new Color(0.8745098f, 0.83137256f, 0.6901961f, 0.5f);
        }
        else
        {
            gemStory.color = new Color(0.8745098f, 0.83137256f, 0.6901961f, 1f);
        }

        gemLevelCurrent.text = string.Format("Lv.{0}", treasurePieceResult.level - 1);
        // When nextLevel equals level, nextLevel is shown unchanged; otherwise it is shifted down
        // like the current level. Example: level 3, nextLevel 4 shows Lv.2 and Lv.3, and
        // ShowNextLevel later turns these into Lv.3 and Lv.4.
        gemLevelNext.text = string.Format("Lv.{0}", treasurePieceResult.nextLevel == treasurePieceResult.level ? treasurePieceResult.nextLevel : treasurePieceResult.nextLevel - 1);
        progressbar.value = 0.92f;
        gemPieceCount.text = string.Format("{0}/{1}", treasurePieceResult.oldLevelMaxPiece - 1, treasurePieceResult.oldLevelMaxPiece);
        // The locked bar and the lock icon go with an unlock, and the unlocked bar only goes with
        // a level-up that is not an unlock. When neither flag is set, both bars are hidden.
        progressbarLocked.SetActive(treasurePieceResult.openTreasureBox);
        progressbarUnlocked.SetActive(!treasurePieceResult.openTreasureBox && treasurePieceResult.levelUpgrade);
        gemLock.SetActive(treasurePieceResult.openTreasureBox);

        string ribbonName = string.Empty;
        // Other stage types enable no ribbon, and a missing child is ignored.
        switch (treasurePieceResult.type)
        {
            case TreasureStageType.MAGIC_STAGE: ribbonName = "adventure"; break;
            case TreasureStageType.EXPLORE: case TreasureStageType.REWARD: ribbonName = "reward"; break;
        }

        if (!string.IsNullOrEmpty(ribbonName))
        {
            Transform r = ribbon.transform.Find(ribbonName);
            if (r)
                r.gameObject.SetActive(true);
        }


    }

    /// <summary>
    /// Handles events from the statue Animator. Every event, handled or not, clears
    /// isPlayingAnimation, so the statue can take a click again.
    /// </summary>
    void OnAnimationTrigger(AnimationEvent e)
    {
        isPlayingAnimation = false;
        switch (e.stringParameter) {
            case "ShowComplete":
                // アニメーション表示終了
                SceneManager.instance.EnableTouchScreen();
                // 勝手にオープンするタイマー
                autoTimerEnabled = true;
                break;
            case "OpenArms":
                // 腕を開いたら宝石を出現させる
                Invoke ("ShowGemStone", 0.5f);
                break;
            case "ScreenCoverComplete":
                SceneManager.instance.EnableTouchScreen();
                var t = TreasureInspector.instance.GetTreasureByID(treasurePieceResult.treasureId);
                // A grade of 4 or more gets its own sound; a treasure that is not found falls back
                // to the other one.
                if (t != null && t.grade >= 4)
                {
                  SoundManager.instance.PlaySound("se_box_getitem");
                }
                else
                {
                  SoundManager.instance.PlaySound("se_treasure_get");
                }
              break;
            case "DropStoneComplete":
                // Ends the drop: the statue Animator is hidden after 1 second, and the gauge and
                // count jump to full, for example "10/10".
                Invoke("HideAnimationController", 1 );
                progressbar.value = 1f;
                gemPieceCount.text = string.Format("{0}/{0}", treasurePieceResult.oldLevelMaxPiece);
                break;
        }
    }

    void HideAnimationController()
    {
        animationController.gameObject.SetActive(false);
    }

    /// <summary>
    /// 胸像を持ち上げるアニメーション開始
    /// </summary>
    void RaiseStatue()
    {
        // The Animator object may have been hidden by HideAnimationController, so it is
        // reactivated before playing "Up".
        if (!animationController || isPlayingAnimation)
            return;
        if (!animationController.gameObject.activeSelf)
        {
            animationController.gameObject.SetActive(true);
        }
        isPlayingAnimation = true;
        animationController.Play ("Up", 0, 0);
        SoundManager.instance.PlaySound("se_treasure_Appearance");
    }
    
    /// <summary>
    /// 胸像クリック時
    /// </summary>
    void OnClickStatue()
    {
        // クリックされたので、勝手にオープンするタイマーを解除。
        autoTimerEnabled = false;

        // The timer is cleared before the guard, so a click during an animation also cancels the
        // auto-open.
        if (!animationController || isPlayingAnimation)
        {
            return;
        }

        objArrow.gameObject.SetActive (false);

        isPlayingAnimation = true;
        animationController.Play ("Open Arms");
        SoundManager.instance.PlaySound("se_treasure_open");

        // The unlock callback does nothing; the gem appears through the OpenArms event, which
        // invokes ShowGemStone.
        treasureChest.UnlockChest(onChestUnlockComplete);
    }

    void onChestUnlockComplete()
    {
    }

    // 宝石を表示
    void ShowGemStone()
    {
        // Runs 0.5 seconds after OpenArms and plays "Done", whose ScreenCoverComplete event
        // re-enables touch.
        treasureChest.OpenChest();
        isPlayingAnimation = true;
        animationController.Play("Done");
    }

    void OnClickClose()
    {
        // A result with an unlock or level-up goes on to the gem panel sequence, which ends
        // through OnClickCloseInfo. A plain result closes here.
        if (treasurePieceResult.levelUpgrade || treasurePieceResult.openTreasureBox)
        {
            PlayShowAnimation();
        }
        else
        {
            Close();
        }
    }

    void Close()
    {
        // NextStep runs only once HideLayer has finished. gameManager comes from GetRefObject.
        SceneManager.instance.HideLayer(() => {
            gameManager.GetComponent<ResultManager>().NextStep();
        });
    }

    void Update()
    {
        // 勝手にオープンする処理
        if (autoTimerEnabled)
        {
            // An autoTimerTime of 0 means no deadline has been set. The first armed frame sets it,
            // for example Time.time 12.0 gives 17.0, and the frame that reaches it resets the
            // timer and opens the statue.
            if (autoTimerTime == 0f)
            {
                autoTimerTime = Time.time + 5;
            }
            else
            {
                if (Time.time >= autoTimerTime)
                {
                    // 自動起動
                    autoTimerTime = 0f;
                    autoTimerEnabled = false;
                    OnClickStatue();
                }
            }
        }

        // Billboardの回転
        if (billboardObjects != null && billboardObjects.Count > 0)
        {
            foreach (var g in billboardObjects)
            {
                // Looking at a point with the same x and y at z = 1 keeps each fragment facing
                // along z while its parent spins.
                g.transform.LookAt(new Vector3(g.transform.position.x,g.transform.position.y,1f));
            }
        }

        if (createGems)
        {
            // At most 10 fragments are spawned, whatever the piece count.
            int count = Mathf.Min(10,treasurePieceResult.oldLevelMaxPiece);
            if (gemCount < count)
            {                
                // A new fragment is spawned when none exists or when the last one's local z
                // rotation has moved past the spacing 360/(count+1); with count 10, that is about
                // 32.7 degrees.
                if (lastGem == null || (360f - lastGem.transform.localRotation.eulerAngles.z) >= (360f/(count + 1f))){
                    lastGem = CreateRotationGemStone();
                    gemCount++;
                    // The gauge drains linearly, for example count 10 and gemCount 3 give 0.7.
                    // Likewise, with oldLevelMaxPiece 25 and count 10, gemCount 3 shows 25 -
                    // ceil(7.5) = 17, giving "17/25", and gemCount 10 shows 0/25.
                    progressbar.value = (count - gemCount) * (1f /count);
                    // The shown piece count scales fragments to pieces.
                    gemPieceCount.text = string.Format("{0}/{1}", treasurePieceResult.oldLevelMaxPiece - Mathf.CeilToInt(gemCount * (treasurePieceResult.oldLevelMaxPiece / (float)count)), treasurePieceResult.oldLevelMaxPiece);
                    progressbar.ForceUpdate();

                    // Once the last fragment exists, the fragments are pulled together after a 0.5
                    // second delay.
                    if (gemCount >= count && !goGems)
                    {
                        SoundManager.instance.PlaySound("se_treasure_fragment_02");
                        Invoke("GoGems", 0.5f);
                    }
                }
            }

            // The spin slows by 0.7 s of duration per second and stops at 1 s per turn.
            rotationSpeed = Mathf.Max(rotationSpeed - Time.deltaTime * 0.7f,1f);
            // The current duration is pushed to every tween each frame, so the turns shorten from
            // 3 seconds to 1 second over about 2.9 seconds.
            foreach (var g in billboardObjects)
            {
                TweenRotation360 t = g.transform.parent.GetComponent<TweenRotation360>();
                t.duration = rotationSpeed;
            }

            // Each fragment moves toward its parent's centre at 2 units per second. As soon as any
            // fragment is within 0.01, both flags clear, which ends the wait in
            // CreateRotationGemStones.
            if (goGems)
            {
                foreach (var g in billboardObjects)
                {
                    g.transform.position = Vector3.MoveTowards(g.transform.position, g.transform.parent.position, Time.deltaTime * 2f);
                    g.transform.LookAt(new Vector3(g.transform.position.x, g.transform.position.y, 1f));

                    if(Vector3.Distance(g.transform.parent.position, g.transform.position) < 0.01f)
                    {
                        createGems = false;
                        goGems = false;
                    }
                }
            }
        }
    }

    void GoGems()
    {
        goGems = true;
    }

    /// <summary>
    /// Handles events from the gem panel Animator, and also clears isPlayingAnimation on every
    /// event.
    /// </summary>
    void OnInfoAnimationTrigger(AnimationEvent e)
    {
        isPlayingAnimation = false;
        switch (e.stringParameter) {
        case "Shown":
                // 宝石詳細画面が表示後
                if (treasurePieceResult.openTreasureBox)
                {
                    // When both flags are set, unlock takes precedence over upgrade, the same
                    // choice GemPanelShown makes.
                    base.Invoke("PlayUnlockAnimation", 0.3f);
                }
                else if(treasurePieceResult.levelUpgrade)
                {
                    base.Invoke("PlayUpgradeAnimation", 0.3f);
                }
            break;
            case "PlayUnlockSound":
                SoundManager.instance.PlaySound("se_treasure_unlock");
                break;

            case "ProgressbarHighlighted":
                break;
            case "LockBroken":
                // 錠前が壊れる
                ShowNextLevel();
                gemTexture.color = new Color(1, 1, 1, 1);
                break;
            case "UnlockComplete":
                // ロック解除完了
                SceneManager.instance.EnableTouchScreen();
                break;
            case "CreateRotationGemStone":
                // 宝石のカスを作る
                StartCoroutine(CreateRotationGemStones());
                break;

            case "PlayLevelupSound":
                SoundManager.instance.PlaySound("se_treasure_gauge");
                break;
            case "ShowNextLevel":
                // Lvアップ後
                gemPieceCount.text = string.Format("{0}/{1}", 0, treasurePieceResult.nextRemainPiece);
                gemLevelCurrent.text = string.Format("Lv.{0}", treasurePieceResult.level);
                gemLevelNext.text = string.Format("Lv.{0}", treasurePieceResult.nextLevel);
            gemStory.text = TreasureInspector.instance.GetTreasureSkillString(treasurePieceResult.treasureId, Mathf.Max(1, treasurePieceResult.level));

                // Equal levels mean no further level, so the next-level label is hidden and the
                // MaxLevel state is played.
                if (treasurePieceResult.level == treasurePieceResult.nextLevel)
                {
                    gemLevelNext.gameObject.SetActive(false);
                    infoAnimationController.Play("MaxLevel");
                    SoundManager.instance.PlaySound("treasure_level_max");
                }
                else
                {
                  SoundManager.instance.PlaySound("se_treasure_gauge");
                }
                break;
            case "UpgradeComplete":
                // Lv.UP完了
                SceneManager.instance.EnableTouchScreen();
                break;
        }
    }

    // 再生待ち


    void PlaySoundWithDelay(string filename,float delay)
    {
        soundFilename = filename;
        Invoke("PlaySound", delay);
    }

    void PlaySound()
    {
        if (!string.IsNullOrEmpty(soundFilename))
        {
            SoundManager.instance.PlaySound(soundFilename);
        }
    }

    /// <summary>
    /// Resets the count and raises createGems so that Update spawns fragments, then waits until
    /// Update clears the flag. Destroying each fragment's parent removes the tween objects along
    /// with the fragments before the "Boom" state plays.
    /// </summary>
    IEnumerator CreateRotationGemStones()
    {
        billboardObjects.Clear();
        gemCount = 0;
        createGems = true;

        while (createGems) {
          yield return null;
        }

        billboardObjects.ForEach(g => Destroy(g.transform.parent.gameObject));
        billboardObjects.Clear();
        rotationGemPivot.SetActive(false);
        isPlayingAnimation = true;
        infoAnimationController.Play("Boom");
        var treasure = TreasureInspector.instance.GetTreasureByID(treasurePieceResult.treasureId);
        if (treasure != null && treasure.grade >= 4)
        {
          SoundManager.instance.PlaySound("se_treasure_upgrade_platinum");
        }
        else
        {
          SoundManager.instance.PlaySound("se_buddygacha_result");
        }
    }

    GameObject CreateRotationGemStone()
    {

        // worldCorners[0] is the bottom-left corner of the gauge's foreground. The x offset of
        // value * 250 places each new fragment further along as the gauge shrinks.
        Vector3 pos = progressbar.foregroundWidget.worldCorners[0];
        GameObject gemStoneObject = NGUITools.AddChild(rotationGemPivot, rotationGemPrefab);
        // Find with a plain name searches direct children only, so "gemstone" must sit directly
        // under the tween object for Update's parent lookup to work.
        UITexture g = gemStoneObject.transform.Find("gemstone").GetComponent<UITexture>();
        g.mainTexture = progressbarGemStone.mainTexture;

        GameObject sparke = gemStoneObject.transform.Find("sparke").gameObject;
        g.transform.localPosition = g.transform.InverseTransformVector(pos) + new Vector3(progressbar.value * 250f,0,0);
        sparke.transform.position = g.transform.position;

        if (g)
        {
            g.mainTexture = progressbarGemStone.mainTexture;
            g.depth = 220;
            g.MakePixelPerfect();
        }

        // Each fragment spins from 1 to 360 degrees in a loop, starting at the current
        // rotationSpeed.
        TweenRotation360 t = gemStoneObject.AddComponent<TweenRotation360>();
        t.from = new Vector3(0, 0, 1);
        t.to = new Vector3(0, 0, 360);
        t.style = UITweener.Style.Loop;
        t.duration = rotationSpeed;

        billboardObjects.Add(g.gameObject);

        gemStoneObject.SetActive(true);

        SoundManager.instance.PlaySound("se_treasure_fragment_01");
        return g.gameObject;
    }

    void PlayUnlockAnimation()
    {
        // The flag is set before playing; the next event from the panel Animator clears it.
        isPlayingAnimation = true;
        infoAnimationController.Play ("Unlock");
    }

    void PlayUpgradeAnimation()
    {
        isPlayingAnimation = true;
        infoAnimationController.Play ("Upgrade");
    }

    void ShowNextLevel()
    {
        // Shows the new level with an empty count, for example "0/5" when nextRemainPiece is 5,
        // and drops the gauge to 0.2.
        gemPieceCount.text = string.Format("{0}/{1}", 0, treasurePieceResult.nextRemainPiece);
        gemLevelCurrent.text = string.Format("Lv.{0}",treasurePieceResult.level);
        gemLevelNext.text = string.Format("Lv.{0}", treasurePieceResult.nextLevel);
        progressbar.value = 0.2f;
    }

    void OnClickCloseInfo()
    {
        Close();
    }
    
    void SpinGemstone ()
    {
        // The tween goes on the parent of the fragment texture, so the background and front
        // textures spin together at half a second per turn.
        GameObject animObject = gemStoneTexture.gameObject.transform.parent.gameObject;

        TweenRotation360 tween = animObject.AddComponent<TweenRotation360>();
        tween.from    = Vector3.zero;
        tween.to      = new Vector3(0f, 0f, 360f);
        tween.duration = 0.5f;
        tween.style   = UITweener.Style.Loop;
        tween.PlayForward();
    }

    void PlayShowAnimation()
    {
        // Touch is disabled again and is restored only by the panel's UnlockComplete or
        // UpgradeComplete event.
        SceneManager.instance.DisableTouchScreen (SceneManager.DISABLE_TOUCH_SCREEN_LAYER_INDEX.LAYER);
        if (treasurePieceResult.openTreasureBox)
        {
            resultTitle.GetComponent<I2.Loc.Localize>().Term = "Text.Ingame.Treasure.UNLOCK.Title";
        }
        else
        {
            resultTitle.GetComponent<I2.Loc.Localize>().Term = "Text.Ingame.Treasure.UPGRADE.Title";
        }
        SpinGemstone ();
        isPlayingAnimation = true;
        // "DropStone" leads to the DropStoneComplete event, which fills the gauge while the panel
        // fades in.
        animationController.Play ("DropStone");
        SoundManager.instance.PlaySound("se_treasure_fragment_03");
        infoAnimationController.gameObject.SetActive(true);
        TweenAlpha alpha = infoAnimationController.GetComponent<TweenAlpha>();
        // Once the fade has finished, GemPanelShown schedules the unlock or upgrade animation.
        alpha.SetOnFinished(() => GemPanelShown());
        alpha.PlayForward();
    }

    void GemPanelShown()
    {
        if (treasurePieceResult.openTreasureBox)
        {
            base.Invoke("PlayUnlockAnimation", 0.3f);
        }
        else if (treasurePieceResult.levelUpgrade)
        {
            base.Invoke("PlayUpgradeAnimation", 0.3f);
        }
    }

    Animator animationController;
    Animator infoAnimationController;
    AnimationEventReceiver eventReceiver;
    AnimationEventReceiver infoEventReceiver;

    /// <summary>
    /// Set before each Animator Play and cleared by any event from either Animator. RaiseStatue and
    /// OnClickStatue refuse to start while it is true.
    /// </summary>
    bool isPlayingAnimation = false;

    // オブジェクト
    GameObject objArrow;
    GameObject chestPivot;
    
    // ゲームマネージャ
    GameManager gameManager;

    IngameTreasureChest treasureChest;

    TreasurePieceResult treasurePieceResult;

    UITexture gemStoneTexture;
    UITexture gemStoneTextureFront;
    UITexture remainGemStoneTexture;
    UILabel remainGemStoneText;
    UILabel gemStoneNameLabel;
    UITexture gemTexture;
    UITexture progressbarGemStone;
    UILabel title;
    UITexture gemGrade;

    UILabel gemName;
    UILabel gemStory;
    UILabel gemLevelCurrent;
    UILabel gemLevelNext;

    UILabel gemPieceCount;

    GameObject ribbon;

    UILabel resultTitle;

    UIProgressBar progressbar;
    GameObject progressbarLocked;
    GameObject progressbarUnlocked;
    GameObject rotationGemPivot;
    GameObject rotationGemPrefab;
    GameObject gemLock;

    private bool initialized = false;

    private bool autoTimerEnabled = false;
    /// <summary>
    /// Zero means not armed; otherwise it holds the Time.time deadline.
    /// </summary>
    private float autoTimerTime = 0f;

    /// <summary>
    /// Fragments spawned so far in the current gauge drain, reset by CreateRotationGemStones.
    /// </summary>
    int gemCount = 0;
    /// <summary>
    /// Kept true while Update spawns and moves fragments; goGems marks the phase where they
    /// converge.
    /// </summary>
    bool createGems = false;
    bool goGems = false;
    /// <summary>
    /// The most recently spawned fragment, whose rotation decides when the next one may appear.
    /// </summary>
    GameObject lastGem = null;

    string soundFilename;

    static Dictionary<string, int> wordTable;

}
