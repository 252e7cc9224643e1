/*
 * Drives one equipable-item toggle on the stage preparation screen: it decides whether the item
 * can be used, shows how many the player owns, and shows either a free-use badge or the best
 * purchase promotion. Initialize must run first, because it finds the child objects, builds the
 * item's settings and hooks HasItem and statusChanged into the UIOnOff component. When the player
 * taps, UIOnOff asks HasItem whether the switch may turn on, which can open the purchase layer
 * instead. After each change, statusChanged refreshes the count and raises onSelectChanged. Two
 * coroutines keep the blinking free badge and the 30-minute pass countdown up to date.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenletia.Model;
using Zenletia.World;
using Zenletia.Support;

public class EquipItemButton : MonoBehaviour
{
    // 装備アイテム系
    GoodsType equipItemType;
    UIOnOff onOff;
    /// <summary>
    /// Count shown on the button, clamped to 0..999 by UpdateItemCount; it can differ from the
    /// owned count by the one item being equipped.
    /// </summary>
    int equipItemCount = 0;
    /// <summary>
    /// Per-item settings from GetEquipItemInfo; null for any goods type without a case there, which
    /// keeps the button disabled.
    /// </summary>
    StageReadyItem readyItem;
    /// <summary>
    /// Product lists keyed by StageReadyItem.itemTypeKey, used both for the promotion badge and for
    /// the purchase layer.
    /// </summary>
    Dictionary<string, List<Product>> productMap;
    StageReadyLayer parentLayer;

    // object reference
    UILabel itemOpenStage;
    GameObject itemCountObject;
    UILabel itemCountLabel;
    UISprite itemCountFrame;
    GameObject offButtonText;
    UILabel offButtonFreeRemain;
    GameObject equipItemEvent;
    UISprite equipItemFreeEvent;

    // オブジェクト参照取得
    private void GetObjectRef()
    {
        // The OpenStage label may not exist under "disabled", so itemOpenStage can stay null;
        // SetDisabled checks for that.
        var itemOpenStageTrans = transform.Find("disabled/OpenStage");
        if (itemOpenStageTrans) { itemOpenStage = itemOpenStageTrans.GetComponent<UILabel>(); }
        itemCountObject = transform.Find("amount").gameObject;
        itemCountLabel = itemCountObject.transform.Find("Count").GetComponent<UILabel>();
        itemCountFrame = itemCountObject.transform.Find("Frame").GetComponent<UISprite>();
        // on, disabled
        onOff = GetComponent<UIOnOff>();
        // アイテムオフ時の無料残り回数
        offButtonText = transform.Find("off/label").gameObject;
        offButtonFreeRemain = transform.Find("off/FreeRemain").GetComponent<UILabel>();
        // Event label
        equipItemEvent = transform.Find("Event").gameObject;
        equipItemFreeEvent = transform.Find("FreeEvent").GetComponent<UISprite>();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(GoodsType itemType, Dictionary<string, List<Product>> productMap, StageReadyLayer parentLayer)
    {
        // オブジェクト参照
        GetObjectRef();
        
        // Fields are set before GetEquipItemInfo and the enabled check, since both read them.
        equipItemType = itemType;
        this.productMap = productMap;
        this.parentLayer = parentLayer;
        // 装備可能アイテム情報取得
        readyItem = GetEquipItemInfo(equipItemType);
        // 現在のステージで有効かどうかを判定、disable時の表示設定を行う    		
        var isEnabled = !MapData.instance.GetIsBeginner() && (readyItem != null) && (readyItem.openStage <= SingletonGameobject<LocalInfo>.instance.User.activeStage);
        // Enabled only outside beginner mode, for a known item type, and once the user's active
        // stage has reached openStage; for example an openStage of 9 with activeStage 8 stays
        // disabled.
        onOff.SetEnabled(isEnabled);
        // ボタンタップ時にアイテムがなくても装備するかどうかの判定設定
        onOff.checkTurnOnOff = HasItem;
        // アイテム装備状態切り替え時のハンドラ設定
        onOff.statusChanged = statusChanged;
        // Enabled buttons get either the free badge or the promotion badge; disabled ones hide the
        // count and both badges.
        if (isEnabled)
        {
            // item count表示
            itemCountObject.SetActive(true);
            // イベント表示設定
            SetEquipItemEvent();
        }
        else
        {
            // item count非表示
            SetDisabled();
        }
        // 表示アイテム数の初期化
        UpdateItemCount();
    }

    /// <summary>
    /// delta is added after reading the owned count, so turning on passes -1 to show what will be
    /// left: owning 1 shows 0.
    /// </summary>
    void UpdateItemCount(int delta = 0)
    {
        // 所有アイテム数
        try
        {
            // Any exception while reading the owned count falls back to 0 instead of breaking the
            // display.
            equipItemCount = SingletonGameobject<LocalInfo>.instance.User.GetOwnItemCount((int)equipItemType);
        }
        catch
        {
            equipItemCount = 0;
        }
        // オン操作の場合はマイナス1された表示をしたいので、呼び出し側でオンオフ状態切り替え後にdeltaを渡してもらう
        equipItemCount += delta;
        // Clamped to 0..999, so a negative result such as 0 owned with delta -1 shows 0.
        equipItemCount = Mathf.Min(999, equipItemCount);
        equipItemCount = Mathf.Max(0, equipItemCount);

        // 表示反映
        itemCountLabel.text = equipItemCount.ToString();
        // The frame sprite follows the digit count: 150 uses prep_owns_02, 42 uses prep_owns_03
        // and 7 uses prep_owns_01; MakePixelPerfect then resizes the frame to that sprite.
        if (equipItemCount >= 100)
        {
            itemCountFrame.spriteName = "prep_owns_02";
        }
        else if (equipItemCount >= 10)
        {
            itemCountFrame.spriteName = "prep_owns_03";
        }
        else
        {
            itemCountFrame.spriteName = "prep_owns_01";
        }
        itemCountFrame.MakePixelPerfect();
    }

    /// <summary>
    /// Public and calls GetObjectRef itself, so it also works when Initialize has not found the
    /// child objects yet.
    /// </summary>
    public void SetDisabled()
    {
        // オブジェクト参照
        GetObjectRef();
        if (itemOpenStage != null)
        {
            if (MapData.instance.GetIsBeginner())
            {
                itemOpenStage.text = I2.Loc.ScriptLocalization.Get("Text.Stage.Ready.NoUse");
            }
            else
            {
                // The localized format text gets the stage number where the item unlocks.
                itemOpenStage.text = string.Format(I2.Loc.ScriptLocalization.Get("Text.Stage.Ready.OpenStage"), readyItem.openStage);
            }
        }
        onOff.SetEnabled(false);
        // item count非表示
        itemCountObject.SetActive(false);
        // event label非表示
        equipItemEvent.SetActive(false);
        equipItemFreeEvent.gameObject.SetActive(false);
    }

    public bool IsOn
    {
        get { return onOff.IsOn; }
    }

    public bool IsEnabled
    {
        get { return onOff.IsEnabled; }
    }

    public GoodsType GoodsType
    {
        // Reports UNDEFINED when the goods type has no settings.
        get { return (readyItem != null) ? readyItem.goodsType : GoodsType.UNDEFINED; }
    }

    void statusChanged(bool isOn)
    {
        if (isOn)
        {
            // UIOnOff changes its state before this handler runs, so -1 makes the count show the
            // item as already used.
            UpdateItemCount(-1);
        }
        else
        {
            UpdateItemCount();
        }

        if (onSelectChanged != null)
        {
            onSelectChanged();
        }
    }

    /// <summary>
    /// Acts as the UIOnOff permission check: turning off is always allowed, while turning on needs
    /// the stage to be unlocked, a product list for the item, and either an owned item or an active
    /// free offer.
    /// </summary>
    bool HasItem(bool on)
    {
        // 残り回数0で有効にしようとした場合、フリー期間中でなければ購入画面へ遷移
        bool enabled = !on || ((readyItem != null) && (readyItem.openStage <= SingletonGameobject<LocalInfo>.instance.User.activeStage));
        // Returns at once when turning off (true) or when the item is not unlocked (false).
        if (!enabled || !on)
        {
            return enabled;
        }
        // Without a product list the switch stays off and no purchase layer can open.
        List<Product> products = productMap.ContainsKey(readyItem.itemTypeKey)? productMap[readyItem.itemTypeKey] : null;
        if (products == null)
        {
            return false;
        }

        // Read again here rather than taken from equipItemCount, because the shown count may
        // already include the -1 offset.
        int ownItemCount = SingletonGameobject<LocalInfo>.instance.User.GetOwnItemCount((int)equipItemType);
        if (ownItemCount <= 0)
        {
            // A timed event counts as free only while it is active and has seconds left; a
            // 30-minute pass counts while its value is above 0.
            bool freeEvent = (equipItemType == GoodsType.PLUS3SEC_ITEM && SharedData.instance.plus3SecEvent != null && SharedData.instance.plus3SecEvent.active && SharedData.instance.plus3SecEvent.remainSeconds > 0)
                || (equipItemType == GoodsType.AUTOHINT_ITEM && SharedData.instance.autoHintEvent != null && SharedData.instance.autoHintEvent.active && SharedData.instance.autoHintEvent.remainSeconds > 0);
            bool free30MinEvent = (equipItemType == GoodsType.PLUS3SEC_ITEM && SharedData.instance.plus3SecItem30MinFreePass > 0)
                || (equipItemType == GoodsType.AUTOHINT_ITEM && SharedData.instance.autoHintItem30MinFreePass > 0);
            // With nothing owned and no free offer, the switch stays off and the purchase layer
            // opens over this screen with the item, its products and the parent layer.
            if (!freeEvent && !free30MinEvent)
            {
                SceneManager.instance.ShowLayer("ItemBuy_Layer", SceneManager.HidePrevLayerType.NONE, readyItem, products, parentLayer);
                return false;
            }
        }

        return true;
    }

    private void SetEquipItemEvent()
    {
        // フリー期間中ならフリー表示にして抜ける
        bool freeEvent = (equipItemType == GoodsType.PLUS3SEC_ITEM && SharedData.instance.plus3SecEvent != null && SharedData.instance.plus3SecEvent.active && SharedData.instance.plus3SecEvent.remainSeconds > 0)
            || (equipItemType == GoodsType.AUTOHINT_ITEM && SharedData.instance.autoHintEvent != null && SharedData.instance.autoHintEvent.active && SharedData.instance.autoHintEvent.remainSeconds > 0);
        bool free30MinEvent = (equipItemType == GoodsType.PLUS3SEC_ITEM && SharedData.instance.plus3SecItem30MinFreePass > 0)
            || (equipItemType == GoodsType.AUTOHINT_ITEM && SharedData.instance.autoHintItem30MinFreePass > 0);
        // Free use replaces the count and promotion badge with the blinking free badge; the
        // countdown on the off side only appears for the 30-minute pass.
        if (freeEvent || free30MinEvent)
        {
            itemCountObject.SetActive(false);
            equipItemEvent.SetActive(false);
            equipItemFreeEvent.gameObject.SetActive(true);
            // Both coroutines are started by name.
            StartCoroutine("FlashEquipItemFreeEvent");
            if (free30MinEvent)
            {
                offButtonText.SetActive(false);
                offButtonFreeRemain.gameObject.SetActive(true);
                StartCoroutine("Update30MinFreePass");
            }
            return;
        }
        // フリー以外
        // オフ時の表示をオン
        offButtonText.SetActive(true);
        // 個数表示に切り替え
        itemCountObject.SetActive(true);
        // フリー時の表示を非表示
        offButtonFreeRemain.gameObject.SetActive(false);
        equipItemFreeEvent.gameObject.SetActive(false);

        // Productリストから、%表記かテキスト表記を決定して、
        // その後はそのオブジェクトのactiveでコントロールする
        int rate = 0;
        PRODUCT_PROMOTION_TYPE type = PRODUCT_PROMOTION_TYPE.NONE;
        // Picks a single promotion over all products. BONUS wins over everything else, and
        // DISCOUNT wins over BUNDLE_ITEM. Within a type the highest rate is kept, but the first
        // BONUS replaces any discount rate. For example, products with 30% off, then 10% bonus,
        // then 20% bonus end as BONUS with rate 20.
        foreach (Product product in productMap[readyItem.itemTypeKey])
        {
            // BONUS
            var isBonus = product.bonusAmount != 0;
            // A BONUS replaces rate when it is the first bonus seen, even if that rate is lower
            // than an earlier discount.
            if (isBonus)
            {
                // 最もBONUSの数値が大きいもので決定する
                if (type != PRODUCT_PROMOTION_TYPE.BONUS || product.bonusRate > rate)
                {
                    rate = product.bonusRate;
                }
                type = PRODUCT_PROMOTION_TYPE.BONUS;
                continue;
            }
            // OFF
            var isDiscount = product.discountRate != 0;
            if (isDiscount)
            {
                // BONUSが決定済みの場合はOFFを採用しない
                if (type != PRODUCT_PROMOTION_TYPE.DISCOUNT && type != PRODUCT_PROMOTION_TYPE.BUNDLE_ITEM && type != PRODUCT_PROMOTION_TYPE.NONE)
                {
                    // Only an existing BONUS blocks a discount; after a BUNDLE_ITEM the type
                    // becomes DISCOUNT.
                    continue;
                }
                if (product.discountRate > rate)
                {
                    rate = product.discountRate;
                }
                type = PRODUCT_PROMOTION_TYPE.DISCOUNT;
                continue;
            }
            // アイテムバンドル
            var isBundleItem = product.bundleGoodsType != GoodsType.UNDEFINED;
            // A bundle is only used when no bonus or discount has been seen.
            if (isBundleItem)
            {
                // BONUSやOFFが決定済みの場合はアイテムバンドルを採用しない
                if (type != PRODUCT_PROMOTION_TYPE.BUNDLE_ITEM && type != PRODUCT_PROMOTION_TYPE.NONE)
                {
                    continue;
                }
                type = PRODUCT_PROMOTION_TYPE.BUNDLE_ITEM;
                continue;
            }
        }
        // The badge shows the chosen rate, for example "20%\nBONUS"; bundles show fixed text with
        // no rate.
        if (type == PRODUCT_PROMOTION_TYPE.BONUS)
        {
            equipItemEvent.SetActive(true);
            equipItemEvent.transform.Find("Image").GetComponent<UISprite>().spriteName = "prep_ev_ib_back";
            equipItemEvent.transform.Find("Text").GetComponent<UILabel>().text = string.Format("{0}%\nBONUS", rate);
        }
        else if (type == PRODUCT_PROMOTION_TYPE.DISCOUNT)
        {
            equipItemEvent.SetActive(true);
            equipItemEvent.transform.Find("Image").GetComponent<UISprite>().spriteName = "prep_ev_of_back";
            equipItemEvent.transform.Find("Text").GetComponent<UILabel>().text = string.Format("{0}%\nOFF", rate);
        }
        else if (type == PRODUCT_PROMOTION_TYPE.BUNDLE_ITEM)
        {
            equipItemEvent.SetActive(true);
            equipItemEvent.transform.Find("Image").GetComponent<UISprite>().spriteName = "prep_ev_pb_back";
            equipItemEvent.transform.Find("Text").GetComponent<UILabel>().text = "ITEM\nBONUS";
        }
        else if (type == PRODUCT_PROMOTION_TYPE.NONE)
        {
            // No promotion on any product, or an empty list, hides the badge.
            equipItemEvent.SetActive(false);
        }
    }

    /// <summary>
    /// Polls the 30-minute pass every half second and shows the remaining seconds as minutes and
    /// seconds, for example 1805 becomes "30:05". The loop ends when the value is -1 or lower; at 0
    /// it still shows "00:00".
    /// </summary>
    private IEnumerator Update30MinFreePass()
    {
        while (true)
        {
            if (equipItemType == GoodsType.PLUS3SEC_ITEM && SharedData.instance.plus3SecItem30MinFreePass > -1)
            {
                var t = new System.TimeSpan(0, 0, SharedData.instance.plus3SecItem30MinFreePass);
                offButtonFreeRemain.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
            }
            else if (equipItemType == GoodsType.AUTOHINT_ITEM && SharedData.instance.autoHintItem30MinFreePass > -1)
            {
                var t = new System.TimeSpan(0, 0, SharedData.instance.autoHintItem30MinFreePass);
                offButtonFreeRemain.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
            }
            else
            {
                // 期限切れなので通常表示に戻して終わり
                // 個数表示に切り替え
                itemCountObject.SetActive(true);
                // オフ時の表示をオン
                offButtonText.SetActive(true);
                // フリー時の表示を非表示
                offButtonFreeRemain.gameObject.SetActive(false);
                equipItemFreeEvent.gameObject.SetActive(false);
                // Before ending, the normal count and off-label are restored and the free badge is
                // hidden.
                yield break;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
    /// <summary>
    /// Switches the free badge between two sprites every half second; the loop never ends on its
    /// own and stops only when Unity stops the coroutine, for example when the object is disabled
    /// or destroyed.
    /// </summary>
    private IEnumerator FlashEquipItemFreeEvent()
    {
        var isOn = true;
        while (true)
        {
            if (isOn)
            {
                equipItemFreeEvent.spriteName = "world_free_img_02";
            }
            else
            {
                equipItemFreeEvent.spriteName = "world_free_img_03";
            }
            isOn = !isOn;
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Builds fresh settings for each of the three supported items; all of them unlock at stage 9
    /// and have a limit of -1. itemTypeKey selects the entry in productMap.
    /// </summary>
    StageReadyItem GetEquipItemInfo(GoodsType itemType)
    {
        switch (itemType)
        {
            case GoodsType.EASY_ITEM:
                return new StageReadyItem
                {
                    goodsType = GoodsType.EASY_ITEM,
                    smallIcon = "easymode_s",
                    largeIcon = "easymode_l",
                    title = I2.Loc.ScriptLocalization.Get("Text.World.Text02.title_easy"),
                    frame = "prep_hammer_ib",
                    atlasName = "Item2Atlas",
                    englishPositionX = -14,
                    japanPositionX = -5,
                    japanSpacingX = -2,
                    itemTypeKey = "EASY",
                    limit = -1,
                    openStage = 9,
                    descIconAtlasName = "WorldUI05Atlas",
                    descIconSpriteName = "ui_itemshop_easymode_image_backimage",
                };
            case GoodsType.PLUS3SEC_ITEM:
                return new StageReadyItem
                {
                    goodsType = GoodsType.PLUS3SEC_ITEM,
                    smallIcon = "3sec_s",
                    largeIcon = "3sec_l",
                    title = I2.Loc.ScriptLocalization.Get("Text.World.Text02.title_plus3sec"),
                    frame = "prep_hammer_ib",
                    atlasName = "Item2Atlas",
                    englishPositionX = -14,
                    japanPositionX = -5,
                    japanSpacingX = -2,
                    itemTypeKey = "PLUS_3_SEC",
                    limit = -1,
                    openStage = 9,
                    descIconAtlasName = "WorldUI05Atlas",
                    descIconSpriteName = "ui_itemshop_3secplus_image_backimage",
                };
            case GoodsType.AUTOHINT_ITEM:
                return new StageReadyItem
                {
                    goodsType = GoodsType.AUTOHINT_ITEM,
                    smallIcon = "autohint_s",
                    largeIcon = "autohint_l",
                    title = I2.Loc.ScriptLocalization.Get("Text.World.Text02.title_autohint"),
                    frame = "prep_hammer_ib",
                    atlasName = "Item2Atlas",
                    englishPositionX = -14,
                    japanPositionX = -5,
                    japanSpacingX = -2,
                    itemTypeKey = "AUTO_HINT",
                    limit = -1,
                    openStage = 9,
                    descIconAtlasName = "WorldUI05Atlas",
                    descIconSpriteName = "autohint_ready_img",
                };
            // Any other goods type gets null, which Initialize treats as not usable.
            default:
                return null;
        }
    }

    /// <summary>
    /// Raised after every on/off change, once the shown count has been updated.
    /// </summary>
    public System.Action onSelectChanged;
}
