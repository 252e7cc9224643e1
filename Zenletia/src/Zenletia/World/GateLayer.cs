/*
 * Shows the screen for opening the gate to the next world. On opening it asks the server for the
 * player's gate keys and the unlock product, then waits for that reply before filling in the
 * buttons. The shared isInit flag connects the two: the API callback sets it, and the Show
 * coroutine polls it. The player can open the gate with coins or gems, with a coupon, or with
 * three keys from friends. The next-world button instead sends NONE. Each route sets gateOpenType
 * before calling OpenGate, and a successful call ends in GateOpen.
 */
using System.Collections;
using System.Collections.Generic;
using Zenletia.Common;
using Zenletia.Model;
using Zenletia.Support;
using UnityEngine;

namespace Zenletia.World
{
    /// <summary>
    /// ゲート表示レイヤー
    /// </summary>
    public class GateLayer : LayerManager
    {
        /// <summary>ゲートを開ける方法</summary>
        public enum GateOpenType
        {
            /// <summary>
            /// NONE is what NextWorld sends, where no payment method is involved.
            /// </summary>
            NONE = 0,
            PRODUCT = 1,
            COUPON = 2,
            KEY = 3,
        }

        /// <summary>次のワールド</summary>
        public GameObject nextWorldButton;
        /// <summary>チュートリアル</summary>
        public GameObject tutorial;
        /// <summary>閉じるボタン</summary>
        public GameObject closeBtn;

        /// <summary>プロフィール画像</summary>
        private GameObject[] profileImgs;
        /// <summary>ゲート解除商品ボタン</summary>
        private GameObject openViaProductButton;
        /// <summary>ゲート解除クーポンボタン</summary>
        private GameObject openViaCouponButton;
        /// <summary>ゲート解除キーボタン</summary>
        private GameObject openViaKeyButton;
        /// <summary>ゲートキーリクエストボタン(友達から)</summary>
        private GameObject requestCouponButton;
        /// <summary>ゲート解除必要料金ラベル</summary>
        private UILabel gateOpenPrice;

        /// <summary>ゲート解除方法</summary>
        private GateOpenType gateOpenType;
        /// <summary>取得したキーリスト</summary>
        private List<GateKey> gateKeys;
        /// <summary>商品情報</summary>
        private Product product;

        /// <summary> データの取得が完了したか </summary>
        private bool isInit = false;

        /// <summary>
        /// Unity calls this when the object is destroyed; it drops every reference the layer holds
        /// and empties the key list first.
        /// </summary>
        public void OnDestroy()
        {
            nextWorldButton = null;
            tutorial = null;
            closeBtn = null;

            if (profileImgs != null) profileImgs.Initialize();
            profileImgs = null;

            openViaProductButton = null;
            openViaCouponButton = null;
            openViaKeyButton = null;
            requestCouponButton = null;
            gateOpenPrice = null;

            if (gateKeys != null) gateKeys.Clear();
            gateKeys = null;
            product = null;
            isInit = false;
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="param">遷移元レイヤー名</param>
        public override void Initialize(params object[] param)
        {
            // The fetch and the Show coroutine start in the same frame, and Show waits for the
            // fetch, so Show never reads keys or the product before the reply arrives.
            base.Initialize(param);

            GetGateKey();
            StartCoroutine(Show());
        }

        /// <summary>
        /// オブジェクトの参照を取得
        /// </summary>
        protected override void GetRefObject()
        {
            // There are three slots, matching the three-key threshold used in AttachGateKey and
            // OpenViaKey. The child names count from 1, so they are ProfileImg1 to ProfileImg3.
            profileImgs = new GameObject[3];
            for (int i = 0; i < profileImgs.Length; i++)
            {
                // Transform.Find returns null for a missing path, so the prefab must contain each
                // of these children or the .gameObject access throws.
                profileImgs[i] = transform.Find("Buttons/OpenViaKey/ProfileImg" + (i + 1)).gameObject;
                profileImgs[i].SetActive(false);
            }

            openViaProductButton = transform.Find("Buttons/OpenViaProduct").gameObject;
            openViaCouponButton = transform.Find("Buttons/OpenViaCoupon").gameObject;
            openViaKeyButton = transform.Find("Buttons/OpenViaKey").gameObject;
            requestCouponButton = transform.Find("Buttons/RequestCoupon").gameObject;

            gateOpenPrice = openViaProductButton.transform.Find("Area/LabelCost").GetComponent<UILabel>();

            // Both start hidden. AttachGateKey later shows exactly one of them, depending on the
            // coupon count.
            openViaCouponButton.gameObject.SetActive(false);
            requestCouponButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// ゲートキーを取得する
        /// </summary>
        private void GetGateKey()
        {
            ApiRequest.GateKeys().Call((result) =>
            {
                // isInit is set only after both fields are assigned, so Show never sees keys
                // without a product.
                gateKeys = result.gateKeys;
                product = result.product;

                isInit = true;

            }, (apiErrorType) =>
            {
                // On any API error the layer hides itself. isInit is not set on this path, so Show
                // never reaches AttachGateKey.
                Close();
            });
        }

        /// <summary>
        /// 表示
        /// </summary>
        private IEnumerator Show()
        {
            // Checks every 0.01 seconds until the GateKeys callback marks the data as loaded.
            while (!isInit)
                yield return new WaitForSeconds(.01f);

            AttachGateKey();

            // This passes null to the other Show overload, which is not this parameterless
            // coroutine.
            Show(null);
        }

        /// <summary>
        /// ゲートキーをアタッチ
        /// </summary>
        private void AttachGateKey()
        {
            // One profile slot is shown per received key, up to three. For example, with two keys
            // slots 1 and 2 appear and slot 3 stays hidden from GetRefObject. Keys past the third
            // are not shown.
            for (int i = 0; i < 3; i++)
            {
                if (gateKeys != null && i < gateKeys.Count)
                {
                    profileImgs[i].SetActive(true);
                    // A photo is requested only when the sender has a URL; otherwise the slot is
                    // shown without loading one.
                    if (!string.IsNullOrEmpty(gateKeys[i].sender.pictureUrl))
                        ProfilePhotoManager.instance.LoadPhoto(gateKeys[i].sender.pictureUrl, profileImgs[i].GetComponent<UITexture>());
                }
            }

            string gatePriceMsg = string.Empty;
            string imagePath;
            // For a purchase method other than COIN or DIAMOND the label text stays empty, but the
            // icon is still looked up for that method below.
            if (product.purchaseMethod == PurchaseMethod.COIN)
            {
                gatePriceMsg = I2.Loc.ScriptLocalization.Get("Text.GateOpen.OpenWithCoin");
            }
            else if (product.purchaseMethod == PurchaseMethod.DIAMOND)
            {
                gatePriceMsg = I2.Loc.ScriptLocalization.Get("Text.GateOpen.OpenWithGem");
            }
            imagePath = ZenleTiaUtils.GetItemAssetInfo(product.purchaseMethod).rewardIcon;
            UISprite uiSprite = openViaProductButton.transform.Find("Area/Icon").GetComponent<UISprite>();
            uiSprite.spriteName = imagePath;
            // Resizes the widget to the native size of the newly assigned icon.
            uiSprite.MakePixelPerfect();

            openViaProductButton.transform.Find("Area/Text").GetComponent<UILabel>().text = gatePriceMsg;

            // キーリクエストで鍵を所持している場合
            if (gateKeys != null && gateKeys.Count >= 3)
            {
                // With three or more keys the key button offers opening; with fewer, the
                // next-world button is hidden and the key button asks friends for keys.
                ChangeStateOpenViaKeyButton(true);
            }
            else
            {
                nextWorldButton.SetActive(false);
                ChangeStateOpenViaKeyButton(false);
            }
            gateOpenPrice.text = product.salePrice.ToString();

            // クーポン/リクエストボタン表示切替処理
            if (LocalInfo.instance.User.worldOpenCoupon > 0)
            {
                openViaCouponButton.gameObject.SetActive(true);
            }
            else
            {
                requestCouponButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// ゲートを開けるアイコンを変更する
        /// </summary>
        /// <param name="hasKey">鍵の有無</param>
        private void ChangeStateOpenViaKeyButton(bool hasKey)
        {
            string openKeyMsg;

            if (hasKey)
            {
                openKeyMsg = I2.Loc.ScriptLocalization.Get("Text.GateOpen.OpenWithKey");
            }
            else
            {
                openKeyMsg = I2.Loc.ScriptLocalization.Get("Text.GateOpen.RequestKeysToFriends");
            }

            openViaKeyButton.transform.Find("Text").GetComponent<UILabel>().text = openKeyMsg;
        }

        /// <summary>
        /// 次のワールドへ
        /// </summary>
        public void NextWorld()
        {
            // This route shows no confirmation popup and ignores API errors, unlike the coupon and
            // product routes.
            gateOpenType = GateOpenType.NONE;

            Hashtable ttParams = new Hashtable();
            ttParams.Add("gateOpenType", gateOpenType.ToString());

            ApiRequest.OpenGate(ttParams).Call((result) =>
            {
                GateOpen(result.marketReviewEvent);
            }, (apiErrorType) => { });
        }

        /// <summary>
        /// チュートリアルを表示する
        /// </summary>
        private void ShowTutorial()
        {
            tutorial.SetActive(true);
        }

        /// <summary>
        /// 次のワールドボタンを表示する
        /// </summary>
        public void ShowNextButton()
        {
            nextWorldButton.SetActive(true);
        }

        /// <summary>
        /// リクエストする
        /// </summary>
        private void RequestKey()
        {
            // ゲストユーザーなら、ログインさせる
            SingletonGameobject<SNS>.instance.SwitchToLoginUserIfGuest(() =>
            {
                // The friend layer opens in REQUEST_KEY mode only inside the login switch's
                // callback.
                SceneManager.instance.ShowLayer("GameFriend_Layer", SceneManager.HidePrevLayerType.ONE, GAMEFRIENDLAYER_TYPE.REQUEST_KEY);
            });
        }

        /// <summary>
        /// リクエストする
        /// </summary>
        private void RequestCoupon()
        {
            // ゲストユーザーなら、ログインさせる
            SingletonGameobject<SNS>.instance.SwitchToLoginUserIfGuest(() =>
            {
                // Opens a different friend layer from RequestKey, with no mode argument.
                SceneManager.instance.ShowLayer("LineFriendLayer", SceneManager.HidePrevLayerType.ONE);
            });
        }

        /// <summary>
        /// クーポンでゲート開放
        /// </summary>
        public void OpenViaCoupon()
        {
            // Stored first because RequestOpenGate reads gateOpenType only when the confirmation
            // is accepted.
            gateOpenType = GateOpenType.COUPON;

            RequestOpenGate(I2.Loc.ScriptLocalization.Get("Text.GateOpen.Coupon.Confirm"));
        }

        /// <summary>
        /// ゲーム内通貨でゲート開放
        /// </summary>
        public void OpenViaProduct()
        {
            gateOpenType = GateOpenType.PRODUCT;

            string openMessage;
            // Any purchase method other than COIN gets the gem wording.
            if (product.purchaseMethod == PurchaseMethod.COIN)
            {
                openMessage = string.Format(I2.Loc.ScriptLocalization.Get("Text.GateOpen.Coin.Confirm"), product.salePrice);
            }
            else
            {
                openMessage = string.Format(I2.Loc.ScriptLocalization.Get("Text.GateOpen.Gem.Confirm"), product.salePrice);
            }

            // お金がないとき
            if (
                (product.purchaseMethod == PurchaseMethod.COIN && product.salePrice > LocalInfo.instance.User.totalCoin) ||
                (product.purchaseMethod == PurchaseMethod.DIAMOND && product.salePrice > LocalInfo.instance.User.totalDiamond))
            {
                // When the balance is short the product goes to the purchase flow instead of the
                // confirm popup. For example, a salePrice of 500 coins with a totalCoin of 300
                // lands here. A method that is neither COIN nor DIAMOND never counts as short.
                CoinManager.instance.BuyProduct(product, openMessage);
            }
            // お金がある時
            else
            {
                RequestOpenGate(openMessage);
            }
        }

        /// <summary>
        /// 友達のキーでゲート開放
        /// </summary>
        public void OpenViaKey()
        {
            // キーリクエストで鍵を所持している場合
            if (gateKeys != null && gateKeys.Count >= 3)
            {
                // The key route also skips the confirmation popup and sends KEY straight to the
                // server.
                gateOpenType = GateOpenType.KEY;

                Hashtable ttParams = new Hashtable();
                ttParams.Add("gateOpenType", gateOpenType.ToString());

                ApiRequest.OpenGate(ttParams).Call((result) =>
                {
                    GateOpen(result.marketReviewEvent);

                }, (apiErrorType) => { });
            }
            // リクエスト
            else
            {
                // With fewer than three keys, or no key list at all, the button starts the request
                // flow instead.
                RequestKey();
            }
        }

        /// <summary>
        /// ゲートを解除する
        /// </summary>
        /// <param name="popupMsg">ポップアップメッセージ</param>
        private void RequestOpenGate(string popupMsg)
        {
            // The OpenGate call runs only when the confirm action fires. gateOpenType is read at
            // that moment, not when the popup opens.
            SceneManager.instance.ShowPopup(PopupLayer.PopupType.CONFIRM, SceneManager.HidePrevLayerType.NONE, popupMsg, UIWidget.Pivot.Left, () =>
            {
                Hashtable ttParams = new Hashtable();
                ttParams.Add("gateOpenType", gateOpenType.ToString());

                ApiRequest.OpenGate(ttParams).Call((result) =>
                {
                    GateOpen(result.marketReviewEvent);

                }, (apiErrorType) => { });
            });
        }

        /// <summary>
        /// ゲートが開いた時の処理
        /// </summary>
        private void GateOpen(Model.Event marketReviewEvent)
        {
            SoundManager.instance.PlaySound("result_global_ranking", false);

            // A MARKET_REVIEW event shows the review layer instead, and in that case this method
            // does not open the world gate.
            if (marketReviewEvent != null && marketReviewEvent.eventType == Model.EventType.MARKET_REVIEW)
            {
                SceneManager.instance.ShowLayer("MarketReview_Layer", SceneManager.HidePrevLayerType.ONE);
            }
            else
            {
                SceneManager.instance.HideLayer();
                // This layer is hidden first. Then the gate for the user's active world is opened,
                // and the shared flag is set to mark the next stage as opened.
                WorldInitializer.instance.GateOpen(LocalInfo.instance.User.activeWorld);
                SharedData.instance.isOpenNextStage = true;
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        private void Close()
        {
            // Used when GateKeys fails, so the layer never stays open without data.
            SceneManager.instance.HideLayer();
        }
    }
}
