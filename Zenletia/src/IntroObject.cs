/*
 * Drives the intro scene from startup to the World scene. Start prepares the language and the UI.
 * Once SNS initialization reports back, the flow runs through the locale check, a service-status
 * request, agreement, login, push registration and the game-server login, which fills SharedData.
 * That login ends by firing an SNS event this object subscribes to, which starts the asset-bundle
 * check, the optional download, the notice image fetches and finally the scene change.
 * SceneManager's process-login flag is raised at start and cleared after login or the scene
 * change, and leftNoticeDownloadCount is shared between LoadNoticeImage and the image callbacks.
 */
using I2.Loc;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Zenletia;
using Zenletia.Common;
using Zenletia.Model;
using Zenletia.Support;
using UnityEngine;

public class IntroObject : MonoBehaviour
{
    public IntroMoviePlayer moviePlayer;
    public ResourceDownloadLayer resourceDownloadLayer;
    public GameObject manualLoginLayer;
    public IntroBackground introBackground;
    public IntroInitLayer introInitLayer;
    public GameObject dim;
    public GameObject _loginSpine;

    /// <summary>
    /// Notice image requests still pending. LoadNoticeImage adds to it and each LoadWebImage
    /// callback subtracts one, starting GoToWorld when it reaches zero.
    /// </summary>
    private int leftNoticeDownloadCount;
    /// <summary>
    /// While true, GoToWorld waits one frame at a time before restoring results and changing
    /// scenes.
    /// </summary>
    private bool delayCollaboEvent;

    /// <summary>
    /// Set by ShowManualLoginLayer; decides whether GuestLogin asks for confirmation before
    /// continuing.
    /// </summary>
    private bool _enableFacebook;

    private void Awake()
    {
        // Unity calls Awake before Start, so MainController is initialized before the intro flow
        // begins and before LoadWebImage uses its webImageDownloader.
        MainController.instance.Initialize();
    }

    private void OnDisable()
    {
        // Removes the handlers InitSNS added, so a disabled intro no longer reacts to game-exit or
        // core-callback events.
        this.RegisterSnsEvents(false);

        this.moviePlayer = null;
        this.resourceDownloadLayer = null;
    }

    private IEnumerator Start()
    {
        ClientEvents.SplashPost();

        // 언어 키 설정.
        this.SelectLanguage();

        DebugUtil.init(null);

        // 리소스 다운로더 숨겨놓기.
        this.resourceDownloadLayer.gameObject.SetActive(false);

        // 로그인 레이아웃 숨겨놓기.
        this.manualLoginLayer.SetActive(false);

        this.introInitLayer.Hide();

        SharedData.instance.isPlayingChallengeWorld = false;

        // Raised here and cleared in Login's success branch, or in GoToWorld once stored results
        // are restored.
        SceneManager.instance.SetIsProcessLogin(); // 다른 처리 하지 못하도록 막음.

        SetLoginImageAndAnim();

        var waiting = true;
        var skipIntroAnimation = SharedData.instance.skipIntroAnimation;
        this.GetComponent<UIRoot>().manualHeight = 1280;
        // Waits for the background coroutine to finish before showing the dim and pausing one
        // second.
        yield return StartCoroutine(introBackground.ShowBackground(true));

        dim.SetActive(true);

        yield return new WaitForSeconds(1f);

        UnityAdManager.Create();

        GameCenterLogin();

        // The rest of the flow runs only after SNS initialization reports back: IAP is
        // initialized, then CheckLocale continues toward the service check.
        this.InitSNS(() =>
        {
            IAP.instance.Initialize();
            this.CheckLocale();
        });
    }

    private void GameCenterLogin()
    {
        GameCenterManager.Create();
        // Login is attempted only when the manager is initialized and not already logged in; the
        // result is ignored, so the intro flow never waits on it.
        if (GameCenterManager.instance.IsInit() && !GameCenterManager.instance.IsLogin())
        {
            GameCenterManager.instance.Login((success) =>
            {
            });
        }
    }

    private void InitSNS(System.Action callback)
    {
        // Subscribing before Initialize lets the core-callback event fired at the end of
        // GameServerLogin reach onSnsResponseReverseCallbackFromCore, which starts
        // CheckAssetUpdate.
        this.RegisterSnsEvents(true);

        SNS.instance.Initialize((hasValidToken, country, language) =>
        {
            // The device country and language reported by SNS are stored in SharedData before the
            // callback continues the flow.
            SetLanguage(country, language);
            callback();
        });
    }

    private void SetLanguage(string country, string language)
    {
        TLog.Log("SetLanguage. country: " + country + ", language: " + language);

        SharedData.instance.deviceCountry = country;
        SharedData.instance.deviceLanguage = language;
    }

    private void CheckLocale()
    {
        // A stored LANGUAGE preference skips the device check and goes straight to loading
        // resources and the service check.
        var language = PlayerPrefs.GetString("LANGUAGE");
        if (string.IsNullOrEmpty(language))
        {
            var systemLanguage = Application.systemLanguage.ToString();
            // StartsWith matches each Chinese variant of Unity's SystemLanguage names. Those
            // players pick a language on a layer, and the flow continues from its callback instead
            // of falling through; no preference is written here.
            if (systemLanguage.StartsWith(SystemLanguage.Chinese.ToString()))
            {
                SceneManager.instance.ShowLayer("LanguageSelectLayer", SceneManager.HidePrevLayerType.NONE,
                    new System.Action(() =>
                {
                    this.LoadI18NResource();
                        CheckServiceStatus();
                }));
                return;
            }
            if (systemLanguage.StartsWith(SystemLanguage.Japanese.ToString()))
            {
                // Japanese devices store Japanese and every other non-Chinese device stores
                // English, so later launches take the stored-preference path.
                PlayerPrefs.SetString("LANGUAGE", SystemLanguage.Japanese.ToString());
                PlayerPrefs.Save();
            }
            else
            {
                PlayerPrefs.SetString("LANGUAGE", SystemLanguage.English.ToString());
                PlayerPrefs.Save();
            }
        }
        else
        {
            TLog.Log("CheckLocale: " + language);
        }

        this.LoadI18NResource();
        this.CheckServiceStatus();
    }

    private void LoadI18NResource()
    {
        LanguageSourceList.Instance.Refresh();
    }

    private void CheckAgreement()
    {
        if (this.introInitLayer != null)
        {
            this.introInitLayer.Hide();
        }

        // With a platform already stored, the agreement and manual login screens are skipped and
        // Login runs directly.
        if (LocalInfo.instance.CheckPlatform())
        {
            this.Login();
            return;
        }

        // The agreement layer appears only until SetAgreement records consent; after that,
        // CheckAge follows immediately.
        if (LocalInfo.instance.CheckAgreement())
        {
            CheckAge();
        }
        else
        {
            SceneManager.instance.ShowLayer("AgreementLayer", SceneManager.HidePrevLayerType.NONE, new System.Action(() =>
            {
                LocalInfo.instance.SetAgreement();
                CheckAge();
            }));
        }
    }

    private void CheckAge()
    {
        // Always opens the manual login layer with the FacebookLogin child left enabled.
        this.ShowManualLoginLayer(true);
    }

    private void FacebookLogin()
    {
        
        // Login starts only when the player confirms the localized age popup; the null second
        // action means declining does nothing further.
        SceneManager.instance.ShowPopup(PopupLayer.PopupType.CONFIRM, SceneManager.HidePrevLayerType.NONE, I2.Loc.ScriptLocalization.Get("Text.Ageunder.popup"), UIWidget.Pivot.Center,
                new System.Action(() =>
                {
                    this.Login();
                }),
                null);
    }

    /// <summary>
    /// 잠깐 플레이를 선택했을 경우의 처리.
    /// </summary>
    private void GuestLogin()
    {
        // The encrypted info is created only once, so a returning guest reuses the same value,
        // which GameServerLogin sends to the server.
        if (!LocalInfo.instance.CheckEncryptedInfo())
        {
            LocalInfo.instance.MakeEncryptedInfo();
        }

        LocalInfo.instance.SetLoginInfo(true, null, LocalInfo.instance.EncryptedInfo, "market://details?id=com.example.puzzle");
        LocalInfo.instance.SetPlatform(null, null);
        // When the FacebookLogin option was shown, the guest confirms first; otherwise the layer
        // closes and push registration starts at once.
        if (_enableFacebook)
        {
            SceneManager.instance.ShowPopup(PopupLayer.PopupType.CONFIRM, SceneManager.HidePrevLayerType.NONE, I2.Loc.ScriptLocalization.Get("Text.GuestLogin.Confirm1"), UIWidget.Pivot.Center,
                new System.Action(() =>
                {
                    this.manualLoginLayer.SetActive(false);
                    this.RegisterPush();
                }),
                null);
        }
        else {
            this.manualLoginLayer.SetActive(false);
            this.RegisterPush();
        }
    }

    private void Login()
    {
        // On success, PrepareLineLogin raises the process-login flag and OnLineLoginSuccess starts
        // push registration, after which the flag is cleared. On failure the SNS session is logged
        // out and the manual login layer is shown again.
        SingletonGameobject<Zenletia.Support.SNS>.instance.Login(false, (success) =>
        {
            TLog.Log("login result: " + success);
            if (success)
            {
                this.PrepareLineLogin();
                this.OnLineLoginSuccess();
                SceneManager.instance.SetIsNotProcessLogin();
            }
            else
            {
                // 로그인 실패시.
                SNS.instance.Logout();
                this.ShowManualLoginLayer(true);
            }
        });
    }

    private void PrepareLineLogin()
    {
        // introInitLayer shows one message per stage: LINE_LOGIN here, GET_BASIC_INFO after
        // success, and GAME_SERVER_LOGIN during the server login.
        this.introInitLayer.Show((int)IntroInitLayer.Message.LINE_LOGIN);
        this.manualLoginLayer.SetActive(false);
        SceneManager.instance.SetIsProcessLogin();
    }

    private void OnLineLoginSuccess()
    {
        this.introInitLayer.Show((int)IntroInitLayer.Message.GET_BASIC_INFO);
        ClientEvents.LineLoginPost();
        this.RegisterPush();
    }

    private void RegisterPush() {
        // The push result is ignored, so GameServerLogin runs whether or not registration
        // succeeded.
        PushService.instance.RegisterPush(success => GameServerLogin());
    }

    private void CheckServiceStatus()
    {
        var parameters = new Hashtable();
        // The condition parameter tells the check-service request which asset-bundle tier this
        // device uses, "low" or "high".
        if (SharedData.instance.isLowAssetBundle)
        {
            parameters.Add("condition", "low");
        }
        else
        {
            parameters.Add("condition", "high");
        }

        ApiRequest.CheckService(parameters).Call(OnCheckServiceComplete, OnCheckServiceError);
    }

    public void OnCheckServiceComplete(Result result)
    {
        // Bundle infos and the download base are stored even under maintenance; CheckAssetUpdate
        // later reads assetBundleInfos.
        SharedData.instance.assetBundleInfos = result.assetBundleInfos;
        SharedData.instance.assetBundleDownloadUrlBase = result.assetBundleDownloadUrlBase;
        // Under maintenance only the popup is shown, with the begin and end values filling the
        // localized format, and the flow stops here.
        if (result.underMaintenance)
        {
            var underMaintenanceMessage = string.Format(I2.Loc.ScriptLocalization.Get("Text.Service.Maintenance"), result.maintenanceBegin, result.maintenanceEnd);
            SceneManager.instance.ShowPopup(PopupLayer.PopupType.GENERAL, SceneManager.HidePrevLayerType.NONE, underMaintenanceMessage);
        }
        else
        {
            this.CheckAgreement();
        }
    }

    void OnCheckServiceError(ApiErrorType errorType)
    {
    }

    private void GameServerLogin()
    {
        // A missing token is only logged; the request still goes out with a null accessToken.
        if (LocalInfo.instance.AccessToken == null)
        {
            TLog.LogError("invalid access token.");
        }


        this.introInitLayer.Show((int)IntroInitLayer.Message.GAME_SERVER_LOGIN);
        ClientEvents.GameServerLoginPrev();
        var parameters = new Hashtable();
        parameters.Add("accessToken", LocalInfo.instance.AccessToken);
        parameters.Add("encryptedInfo", LocalInfo.instance.EncryptedInfo);
        ApiRequest.Login2(parameters).Call((result) =>
        {
            LocalInfo.instance.SetSecurityCode(result.securityCode);//로그인 성공시 시큐리티 키 코드 저장
            // When the server's mid differs from the stored encrypted info, the server value
            // replaces the local one.
            if (result.user.mid != LocalInfo.instance.EncryptedInfo)
            {
                TLog.LogError(LocalInfo.instance.EncryptedInfo + " , " + result.user.mid);

                LocalInfo.instance.SetEncryptedInfo(result.user.mid); // 우선 보정해준다.
            }
            ClientEvents.GameServerLoginPost();

            SharedData.instance.events = result.events;
            SharedData.instance.todayFirstLogin = result.todayFirstLogin;
            SharedData.instance.friendsInviteEvent = result.friendsInviteEvent;
            SharedData.instance.costumeLoginReward = result.costumeLoginReward;

            //튜토리얼 관련 정보 고치는 부분.
            if (SharedData.instance.tutorials == null)
            {
                // Reuses the tutorials dictionary if it exists, then seeds fixed entries, each
                // keyed by its type's own int value.
                SharedData.instance.tutorials = new Dictionary<int, TutorialType>();
            }
            else
            {
                SharedData.instance.tutorials.Clear();
            }

            SharedData.instance.tutorials.Add((int)TutorialType.REPLAY, TutorialType.REPLAY);
            SharedData.instance.tutorials.Add((int)TutorialType.NORMAL, TutorialType.NORMAL);

            SharedData.instance.tutorials.Add((int)TutorialType.HINT, TutorialType.HINT);
            SharedData.instance.tutorials.Add((int)TutorialType.SHUFFLE, TutorialType.SHUFFLE);
            SharedData.instance.tutorials.Add((int)TutorialType.HAMMER, TutorialType.HAMMER);

            SharedData.instance.tutorials.Add((int)TutorialType.PET, TutorialType.PET);

            try
            {
                if (result.tutorials != null)
                {
                    // Copies server entries for indices from HINT up to 18, using the server's
                    // value as the key and the index as the type. Dictionary.Add throws
                    // ArgumentException on a duplicate key; the catch ends the copy at that point
                    // and keeps the entries already added.
                    for (int i = (int)TutorialType.HINT; i < 19; i++)
                    {
                        if (result.tutorials.ContainsKey(i.ToString()))
                        {
                            SharedData.instance.tutorials.Add(result.tutorials[i.ToString()], (TutorialType)i);
                        }
                    }
                }

            }
            catch (ArgumentException) { }

            //디버깅에 필요한 패치.
            if (DebugLock.instance != null)
            {
                // Debug locks can clear every tutorial entry or set a tutorial stage after the
                // server data has been applied.
                if (DebugLock.instance.IsTutorialAllLock("NormalTutorial"))
                {
                    SharedData.instance.tutorials.Clear();
                    DebugLock.instance.SetTutorialTypeLock("NormalTutorial");
                }

                if (DebugLock.instance.IsSetTutorialStage("SetTutorialStage"))
                {
                    DebugLock.instance.SetTutorialStage("SetTutorialStage");
                }
            }

            ZenleTiaUtils.ArrangeDontShowNotice();
            SharedData.instance.bannerNotices = result.bannerNotice;
            SharedData.instance.fullNotices = result.fullNotice;
            SharedData.instance.fullNoticeUrl = result.fullNoticeUrl;
            SharedData.instance.collaboNotice = result.collaboNotice;

            if (result.fullNotice != null)
            {
                // The notice lists are copied into new temp lists, so later changes to the temp
                // lists leave the originals untouched.
                SharedData.instance.fullNoticesTemp = new List<string>();
                SharedData.instance.fullNoticesTemp.AddRange(result.fullNotice.ToArray());
            }

            if (result.fullNoticeUrl != null)
            {
                SharedData.instance.fullNoticeUrlTemp = new List<string>();
                SharedData.instance.fullNoticeUrlTemp.AddRange(result.fullNoticeUrl.ToArray());
            }

            // On the first run on this device, a user who has not accepted push messages is
            // unregistered before REVISIT_USER2 is marked. Both branches end by firing the
            // core-callback event, which runs CheckAssetUpdate.
            if (!PlayerPrefs.HasKey("REVISIT_USER2") && !LocalInfo.instance.User.recievePushMsg)
            {
                PushService.instance.UnregisterPush(() =>
                {
                    PlayerPrefs.SetInt("REVISIT_USER2", 1);
                    PlayerPrefs.Save();

                    SNS.instance.snsEvent.CallResponseReverseCallbackFromCore();
                });
            }
            else
            {
                PlayerPrefs.SetInt("REVISIT_USER2", 1);
                PlayerPrefs.Save();

                SNS.instance.snsEvent.CallResponseReverseCallbackFromCore();
            }
        }, (errorType) =>
        {
            // A failed game-server login logs out the SNS session and hides the progress layer; no
            // other screen is shown here.
            SNS.instance.Logout();
            this.introInitLayer.Hide();
        });
    }

    void CheckAssetUpdate()
    {
        this.introInitLayer.Hide();
        TLog.Log("bundle info count: " + SharedData.instance.assetBundleInfos.Count);
        AssetBundleManager.instance.GetExpiredAssetBundleInfos(result =>
        {
            // A null result counts as zero expired bundles.
            var expiredCount = result == null ? 0 : result.Count;
            TLog.Log("expried asset bundle file count: " + expiredCount);
            if (expiredCount > 0)
            {
                // With expired bundles, the download starts only after the popup's button is
                // pressed. The movie player receives LoadNoticeImage as its callback, so in this
                // path notice fetching follows the movie. The download callback unloads the
                // updated bundles, reloads localization and preloads the pool.
                SceneManager.instance.ShowPopup(PopupLayer.PopupType.GENERAL, SceneManager.HidePrevLayerType.NONE, I2.Loc.ScriptLocalization.Get("Text.Network.Download"), UIWidget.Pivot.Center, () =>
                {
                    this.introBackground.gameObject.SetActive(false);
                    this.moviePlayer.DownloadPlayMovie(this.LoadNoticeImage);
                    ClientEvents.ResourceDownloadPrev();
                    this.resourceDownloadLayer.StartDownload(result, () =>
                    {
                        ClientEvents.ResourceDownloadPost();
                        List<string> bundleNames = new List<string>();
                        result.ForEach(i =>
                        {
                            bundleNames.Add(i.bundleName);
                        });
                        AssetBundleManager.instance.UnloadBundles(bundleNames);
                        this.LoadI18NResource();
                        GameObjectPool.instance.Preload(()=> 
                        {                           
                        });
                        this.moviePlayer.skipText.gameObject.SetActive(true);
                    });
                });
            }
            else
            {
                // With nothing expired, the bundle infos are applied and notices load once the
                // object pool has preloaded.
                AssetBundleManager.instance.SetAssetBundleInfos();
                GameObjectPool.instance.Preload(()=> 
                {
                    this.LoadNoticeImage();
                });
            }
        });
    }

    void ShowManualLoginLayer(bool enableFacebook)
    {
        this._enableFacebook = enableFacebook;
        this.manualLoginLayer.SetActive(true);
        
        if (!this._enableFacebook)
        {
            // Hides the child named FacebookLogin when that option is disabled; nothing here
            // re-enables it.
            this.manualLoginLayer.transform.FindChild("FacebookLogin").gameObject.SetActive(false);
        }
    }

    private void LoadNoticeImage()
    {
        // Each full notice needs one image and each banner two. For example, 2 full and 3 banners
        // give 2 + 6 = 8 pending requests.
        // A list the login answer left out counts as empty.
        int fullNoticeCount = SharedData.instance.fullNotices == null ? 0 : SharedData.instance.fullNotices.Count;
        int bannerNoticeCount = SharedData.instance.bannerNotices == null ? 0 : SharedData.instance.bannerNotices.Count;
        // Uses += so a second call adds to any requests still pending.
        this.leftNoticeDownloadCount += fullNoticeCount + bannerNoticeCount * 2;

        if (leftNoticeDownloadCount > 0)
        {
            for (var i = 0; i < fullNoticeCount; i++)
            {
                this.LoadWebImage(SharedData.instance.fullNotices[i]);
            }

            for (var i = 0; i < bannerNoticeCount; i++)
            {
                this.LoadWebImage(SharedData.instance.bannerNotices[i].titleTextureName);
                this.LoadWebImage(SharedData.instance.bannerNotices[i].contentTextureName);
            }
        }
        else
        {
            // This branch runs only when the count is not above zero, so with a zero count the
            // product is zero and GoToWorld starts after a zero-second wait.
            this.StartCoroutine("GoToWorldWithoutNotice", this.leftNoticeDownloadCount * (TimeoutManager.instance.connectTimeout + TimeoutManager.instance.requestTimeout));
        }
    }

    private IEnumerator GoToWorldWithoutNotice(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        this.StartCoroutine(this.GoToWorld());
    }

    private void LoadWebImage(string noticeName)
    {
        // Each callback decrements the pending count regardless of its success flag; the one that
        // brings it to zero or below starts GoToWorld.
        MainController.instance.webImageDownloader.Request(@"http://cdn.example/image/notice/common/" + ZenleTiaUtils.GetLocalizeTextureName(noticeName), success =>
        {
            this.leftNoticeDownloadCount--;
            if (this.leftNoticeDownloadCount <= 0)
            {
                this.StartCoroutine(this.GoToWorld());
            }
        }, null);
    }

    private IEnumerator GoToWorld()
    {
        DebugUtil.init(LocalInfo.instance.User.mid);

        // Item data comes from the "ItemJson" asset in the "data" bundle; if that asset is
        // missing, itemAssetInfos keeps its previous value.
        TextAsset itemTextAsset = AssetBundleManager.instance.LoadFrom<TextAsset>("data", "ItemJson", true);
        if (itemTextAsset != null)
        {
            SharedData.instance.itemAssetInfos = JsonMapper.ToObject<Dictionary<string, ItemAssetInfo>>(itemTextAsset.text);
        }

        if (this.introInitLayer != null)
        {
            this.introInitLayer.Hide();
        }
        
        // Polls once per frame until delayCollaboEvent is false.
        while (true)
        {
            if (!delayCollaboEvent) //json 받아오기 전까지 대기
            {
                break;
            }
            yield return null;
        }

        // The process-login flag is cleared and the World scene loaded only after stored game
        // results are restored.
        GameResultTemporaryStorage.RestoreResultData(() =>
        {
            SceneManager.instance.SetIsNotProcessLogin();
            SceneManager.instance.GoToScene("World");
        });
    }

    private void SelectLanguage()
    {
        // key선택 1. Player preference 2. 기기의 언어 3. 영어.
        LanguageSourceList.Instance.Refresh();

        string language = PlayerPrefs.GetString("LANGUAGE");
        // A missing or unavailable preference falls back to the device language, mapped to
        // Japanese, Chinese or English.
        if (!I2.Loc.LocalizationManager.HasLanguage(language))
        {
            TLog.LogWarning("SelectLanguage> invalid pref language: " + language);
            var systemLanguage = Application.systemLanguage.ToString();
            TLog.Log("system language: " + systemLanguage);
            if (systemLanguage.StartsWith(SystemLanguage.Japanese.ToString()))
            {
                language = SystemLanguage.Japanese.ToString();
            }
            else if (systemLanguage.StartsWith(SystemLanguage.Chinese.ToString()))
            {
                language = SystemLanguage.Chinese.ToString();
            }
            else
            {
                language = SystemLanguage.English.ToString();
            }

            // If the fallback is also unavailable, the choice is cleared. The check below applies
            // a language only when LocalizationManager reports it available; otherwise
            // CurrentLanguage stays as it was.
            if (!I2.Loc.LocalizationManager.HasLanguage(language))
            {
                TLog.Log(I2.Loc.LocalizationManager.CurrentLanguage);
                language = string.Empty;
            }
        }

        if (I2.Loc.LocalizationManager.HasLanguage(language))
        {
            I2.Loc.LocalizationManager.CurrentLanguage = language;
            TLog.Log("SelectLanguage: " + language);
        }
    }

    void SetLoginImageAndAnim()
    {
        UIPanel root = GetComponent<UIPanel>();

        GameObject bg = transform.Find("Background").gameObject;

        UITexture bgTexture = transform.Find("Background/Background").GetComponent<UITexture>();
        UISprite labelSprite = transform.Find("Background/Extras/Logo").GetComponent<UISprite>();

        // Atlas
        UIAtlas labelAtlas = AssetBundleManager.instance.LoadFrom<UIAtlas>("intro", "IntroDownloadAtlas");
        // Each asset is applied only when it loads, so the scene's own atlas and texture stay in
        // place if it does not.
        if (labelAtlas != null)
        {
            labelSprite.atlas = labelAtlas;
        }

        // Texture
        if (ZenleTiaUtils.GetCollaboEventAvailable() == ZenleTiaUtils.CollaboEventAvailable.NONE)
        {
            Texture bgTex1 = AssetBundleManager.instance.LoadFrom<Texture>("intro", "li_bg_backimage");
            if (bgTex1 != null)
            {
                bgTexture.mainTexture = bgTex1;
            }
        }
        else
        {
            Texture bgTex2 = AssetBundleManager.instance.LoadFrom<Texture>("intro", "li_bg_backimage_collabo");
            if (bgTex2 != null)
            {
                bgTexture.mainTexture = bgTex2;
            }
        }
    }
    #region Sns Events

    void RegisterSnsEvents(bool register)
    {
        if (register)
        {
            SNS.instance.snsEvent.onGameExit += OnSnsGameExit;
            SNS.instance.snsEvent.onResponseReverseCallbackFromCore += this.onSnsResponseReverseCallbackFromCore;
        }
        else
        {
            SNS.instance.snsEvent.onGameExit -= OnSnsGameExit;
            SNS.instance.snsEvent.onResponseReverseCallbackFromCore -= this.onSnsResponseReverseCallbackFromCore;
        }
    }

    void OnSnsGameExit()
    {
        // An SNS game exit reloads the Intro scene only while the intro is current.
        if (ZenleTiaUtils.IsIntro())
        {
            SceneManager.instance.GoToScene("Intro");
        }
    }

    void onSnsResponseReverseCallbackFromCore()
    {
        this.CheckAssetUpdate();
    }

    #endregion
}
