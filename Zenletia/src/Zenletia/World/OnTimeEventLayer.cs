/*
 * Popup that shows the reward of a pending on-time event from shared data. Show fills the icon and
 * localized text from the first set event slot, or closes at once if neither is set; Close clears
 * that same slot before closing.
 */
using UnityEngine;
using Zenletia.Model;
using Zenletia.Support;

namespace Zenletia.World
{
    public class OnTimeEventLayer : WorldPopupLayer
    {
        UISprite _rewardIcon;
        UILabel _rewardText;

        public override void Initialize(params object[] param)
        {
            base.Initialize(param);
            Show();
        }

        protected override void GetRefObject()
        {
            var trans = transform;
            _rewardIcon = trans.Find("RewardInfo/Icon").GetComponent<UISprite>();
            _rewardText = trans.Find("RewardInfo/Text").GetComponent<UILabel>();
        }

        protected override void SetActiveStatus() {}

        protected override void Show()
        {
            Zenletia.Model.Event currentEvent;

            // ontimeEvent is checked before ontimeEvent2, so when both are set only the first is
            // shown and the second is left untouched.
            if(SharedData.instance.ontimeEvent != null)
            {
                currentEvent = SharedData.instance.ontimeEvent;
            }
            else if(SharedData.instance.ontimeEvent2 != null)
            {
                currentEvent = SharedData.instance.ontimeEvent2;
            }
            else
            {
                Close();
                return;
            }

            ZenleTiaUtils.SetGoodsSmallIcon(_rewardIcon, currentEvent.goodsType);
            _rewardIcon.MakePixelPerfect();
            // The item-name key uses goodsType's numeric value, e.g. 3 gives "Text.Item.3.Name";
            // that name and amount are the format's first and second arguments.
            _rewardText.text = string.Format(I2.Loc.ScriptLocalization.Get("Text.OnTimeEvent.Reward.Description"), I2.Loc.ScriptLocalization.Get("Text.Item." + (int)currentEvent.goodsType + ".Name"), currentEvent.amount);

            base.Show();
        }

        protected override void Close()
        {
            // Uses the same order as Show, so the slot cleared is the one that was displayed.
            if(SharedData.instance.ontimeEvent != null)
            {
                SharedData.instance.ontimeEvent = null;
            }
            else if(SharedData.instance.ontimeEvent2 != null)
            {
                SharedData.instance.ontimeEvent2 = null;
            }

            base.Close();
        }
    }
}
