/*
 * Runs the reward scene shown when a stage is reached: a blinking boss panel, a tap on the boss,
 * and then the reward item. Initialize copies the reward from SharedData, switches the BGM and
 * starts the blink once the base Show completes. SetTouchWaiting then enables the tap.
 * OnTouchAction starts BossHit and ShowResultItem together, so their waits overlap from the same
 * moment. Close credits diamonds, coins or hearts, fades in the optional next-stage NPC and either
 * opens the stage info layer or hides this one. backBtn and isNextAction are shared with the base
 * layer and change as the scene advances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Zenletia.Model;
using Zenletia.Support;

namespace Zenletia.World
{
    public class StageArriveLayer : LayerManager
    {
        /// <summary>
        /// Copied from SharedData in Initialize, because Close clears the shared reward before it
        /// credits the amount.
        /// </summary>
        private GoodsType goodsType;
        private int amount;

        private GameObject animPanel;
        private GameObject arrow;
        private BoxCollider bossCollider;
        private UISprite bossHit;
        private UISprite bossIdle;
        private GameObject resultItem;
        private UISprite resultItemSprite;
        private UILabel resultItemName;
        private GameObject resultSpark;
        private JsonData itemJsonData;
        private GameObject nextStageNpc;

        override protected void GetRefObject()
        {
            animPanel = transform.Find("AnimPanel").gameObject;
            arrow = transform.Find("AnimPanel/Arrow").gameObject;
            bossCollider = transform.Find("AnimPanel/Boss").GetComponent<BoxCollider>();
            bossHit = transform.Find("AnimPanel/Boss/HitBody").GetComponent<UISprite>();
            bossIdle = transform.Find("AnimPanel/Boss/IdleBody").GetComponent<UISprite>();
            resultItem = transform.Find("ResultItem").gameObject;
            resultItemSprite = transform.Find("ResultItem/Item").gameObject.GetComponent<UISprite>();
            resultItemName = transform.Find("ResultItem/Description").gameObject.GetComponent<UILabel>();
            resultSpark = transform.Find("ResultItem/Spark").gameObject;
        }

        override protected void SetActiveStatus()
        {
            animPanel.SetActive(false);
            arrow.SetActive(false);
            bossCollider.enabled = false;
            bossHit.gameObject.SetActive(false);
            bossIdle.gameObject.SetActive(true);
            resultItem.SetActive(false);
            resultSpark.SetActive(false);
        }

        public override void Initialize(params object[] param)
        {
            base.Initialize(param);
            // The first parameter, if it is a GameObject, is the NPC faded in on Close; otherwise
            // the NPC stays null and the fade is skipped.
            if (param != null && 0 < param.Length) nextStageNpc = param[0] as GameObject;
            goodsType = SharedData.instance.stageArriveReward.goodsType;
            amount = SharedData.instance.stageArriveReward.amount;
            SoundManager.instance.StopBGM();
            SoundManager.instance.PlayBGM("bgm_ingame_bonus");
            // Until the boss is tapped, back acts as a boss tap.
            backBtn = OnTouchAction;
            isNextAction = true;
            SetNPCSprite();
            Show();
        }

        private void Show()
        {
            base.Show(delegate(){
                StartCoroutine(PlayAnimPanel());
            });
        }

        private void SetNPCSprite()
        {
            // Defaults to 1 and keeps it for quest worlds; a normal world takes the type of the
            // user's active stage. Type 3, for example, selects "stagereward_event_3_1" (idle) and
            // "stagereward_event_3_2" (hit).
            int worldType = 1;
            if (ZenleTiaUtils.IsNormalWorld()) worldType = WorldInitializer.instance.FindWolrdType(LocalInfo.instance.User.activeStage);
            else if (ZenleTiaUtils.IsQuestWorld()) worldType = 1;
                
            bossIdle.spriteName = string.Format("stagereward_event_{0}_1", worldType);
            bossHit.spriteName = string.Format("stagereward_event_{0}_2", worldType);
            bossIdle.MakePixelPerfect();
            bossHit.MakePixelPerfect();
        }

        /// <summary>
        /// Blinks the panel: step 0 shows it, step 1 hides it and step 2 shows it, 0.1 s apart. The
        /// tap is enabled 1.1 s after that.
        /// </summary>
        private IEnumerator PlayAnimPanel()
        {
            for (int step = 0; step < 3; step++)
            {
                if (step % 2 == 0) animPanel.SetActive(true);
                else animPanel.SetActive(false);
                yield return new WaitForSeconds(0.1f);
            }
            Invoke("SetTouchWaiting", 1.1f);
        }

        private void SetTouchWaiting()
        {
            arrow.SetActive(true);
            bossCollider.enabled = true;
        }

        /// <summary>
        /// Both coroutines start at the tap, so the boss sprite swaps at 0.05 s, the hit sound
        /// plays at 0.15 s and the result appears at 0.8 s.
        /// </summary>
        private void OnTouchAction()
        {
            // Turned off first so a second tap or back cannot start the coroutines twice.
            bossCollider.enabled = false;
            // An empty action replaces the boss-tap handler, so back does nothing until the result
            // appears.
            backBtn = () => { };
            SoundManager.instance.PlaySound("");
            StartCoroutine(BossHit());
            StartCoroutine(ShowResultItem());
        }

        private IEnumerator BossHit()
        {
            yield return new WaitForSeconds(0.05f);
            arrow.SetActive(false);
            bossHit.gameObject.SetActive(true);
            bossIdle.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.1f);
            SoundManager.instance.PlaySound("ingame_npc_block_destroy");
            yield return new WaitForSeconds(0.2f);
            
        }

        private void SetResultItem()
        {
            // Parses the item table from the data bundle. The goods type's enum name is used as
            // the key whose "largeIcon" entry names the sprite in that type's atlas.
            Object resource = AssetBundleManager.instance.LoadFrom<Object>("data", "ItemJson");
            TextAsset textAsset = resource as TextAsset;
            itemJsonData = JsonMapper.ToObject(textAsset.text);

            resultItemSprite.atlas = AssetBundleManager.instance.LoadFrom<UIAtlas>("world", ZenleTiaUtils.GetGoodsAtlasName(goodsType));
            resultItemSprite.spriteName = (string)itemJsonData[goodsType.ToString()]["largeIcon"];
            resultItemSprite.MakePixelPerfect();
            // The item name key uses the enum's numeric value; a goods type with value 2 reads
            // "Text.Item.2.Name".
            resultItemName.text = string.Format(I2.Loc.ScriptLocalization.Get("Text.RandomBox.Result.Description"), I2.Loc.ScriptLocalization.Get("Text.RandomBox.Got"), I2.Loc.ScriptLocalization.Get("Text.Item." +((int)goodsType)+".Name"), amount);
        }

        private IEnumerator ShowResultItem()
        {
            yield return new WaitForSeconds(0.8f);
            SoundManager.instance.PlaySound("result_global_ranking");
            animPanel.SetActive(false);
            resultItem.SetActive(true);
            resultSpark.SetActive(true);
            SetResultItem();
            // The result is now shown, so the back handler and the next-action flag set in
            // Initialize are cleared.
            backBtn = null;
            isNextAction = false;
        }

        private void ShowNextStageNpc()
        {
            if (nextStageNpc == null) return;
            // Reuses an existing alpha tween by resetting it, or adds one. It then fades from 0 to
            // 1 over 0.5 s with no delay before the NPC is activated.
            TweenAlpha tween = nextStageNpc.GetComponent<TweenAlpha>();
            if (tween == null) tween = nextStageNpc.AddComponent<TweenAlpha>();
            else tween.ResetToBeginning();
            tween.from = 0f;
            tween.to = 1f;
            tween.duration = 0.5f;
            tween.delay = 0f;
            nextStageNpc.SetActive(true);
        }

        private void Close()
        {
            SharedData.instance.stageArriveReward = null;
            SoundManager.instance.RestoreBGM();
            ShowNextStageNpc();
            // Only diamonds, coins and hearts are credited here; any other goods type only closes
            // the layer.
            switch (goodsType)
            {
                case GoodsType.DIAMOND:
                    LocalInfo.instance.User.totalDiamond += amount;
                    CoinManager.instance.UpdateCoins();
                    break;
                case GoodsType.COIN:
                    LocalInfo.instance.User.totalCoin += amount;
                    CoinManager.instance.UpdateCoins();
                    break;
                case GoodsType.HEART:
                    LocalInfo.instance.User.totalHeart += amount;
                    CoinManager.instance.UpdateCoins();
                    break;
            }
            // The flag is consumed once: opening the stage info layer hides all previous layers,
            // otherwise this layer alone is hidden.
            if (SharedData.instance.openNextStageInfoLayer)
            {
                SharedData.instance.openNextStageInfoLayer = false;
                SceneManager.instance.ShowLayer("StageInfo_Layer", SceneManager.HidePrevLayerType.ALL);
            }
            else SceneManager.instance.HideLayer();
        }
    }
}
