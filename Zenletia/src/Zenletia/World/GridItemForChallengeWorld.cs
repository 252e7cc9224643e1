/*
 * Shows one stage row of the challenge world list. init caches the child widgets and three grade
 * stars and hides every state object. SetData stores the row's model, UpdateData draws the stage
 * number, status, reward and stars from it, and Challenge starts that stage.
 */
using Zenletia.Common;
using Zenletia.Support;
using UnityEngine;

namespace Zenletia.World
{
    public class GridItemForChallengeWorld : GridItemBase
    {
        UILabel _stage_num;
        MItemForChallengeWorld _m;
        Transform[] _stars;

        UISprite _sp_goods_type;
        UILabel _label_goods_amount;

        UISprite _sp_playing_status;

        GameObject _btn_challenge;
        GameObject _btn_retry;
        GameObject _btn_complete;
        GameObject _icon_clear;

        public override void init(int index)
        {
            base.init(index);

            _btn_challenge = transform.Find("ButtonChallenge").gameObject;
            _btn_retry = transform.Find("ButtonRetry").gameObject;
            _btn_complete = transform.Find("ButtonComplete").gameObject;
            _icon_clear = transform.Find("IconClear").gameObject;

            _sp_goods_type = _btn_challenge.transform.Find("IconRewardType").GetComponent<UISprite>();
            _label_goods_amount = _btn_challenge.transform.Find("LabelRewardNum").GetComponent<UILabel>();

            _stage_num = transform.Find("LabelStageNum").GetComponent<UILabel>();
            _sp_playing_status = transform.Find("IconPlayingStatus").GetComponent<UISprite>();

            // Stars are found as Grade/Grade1 to Grade/Grade3 and stored at indices 0 to 2.
            _stars = new Transform[3];
            Transform t = transform.Find("Grade");
            for (int i = 0; i < _stars.Length; i++)
            {
                _stars[i] = t.Find("Grade" + (i + 1));
            }

            _icon_clear.SetActive(false);
            _btn_challenge.SetActive(false);
            _btn_retry.SetActive(false);
            _btn_complete.SetActive(false);
        }
        public override void SetData(object m)
        {
            base.SetData(m);
            _m = (MItemForChallengeWorld)m;
        }
        public override void UpdateData()
        {
            // Every state object is hidden first so a reused row shows only the state chosen
            // below.
            _icon_clear.SetActive(false);
            _btn_challenge.SetActive(false);
            _btn_retry.SetActive(false); 
            _btn_complete.SetActive(false);

            _stage_num.text = _m.stage_num.ToString();

            // Grade 3 counts as cleared and 0 as not yet played; any other value, such as 1 or 2,
            // is shown as a retry.
            if (_m.gained_grade == 3)
            {
                _sp_playing_status.spriteName = "ch_clear_bg";
                _btn_complete.SetActive(true);
                _icon_clear.SetActive(true);
            }
            else if (_m.gained_grade == 0)
            {
                _sp_playing_status.spriteName = "ch_start_bg";
                _btn_challenge.SetActive(true);
            }
            else
            {
                _sp_playing_status.spriteName = "ch_retry_bg";
                _btn_retry.SetActive(true);
            }

            // The reward icon name uses a two-digit goods number: goods type 7 gives
            // "ch_btn_img_07", and 12 gives "ch_btn_img_12". Icon and amount sit under
            // ButtonChallenge, so they show only in the challenge state.
            int itemType = System.Convert.ToInt32(_m.reward.goodsType);
            if (10 > itemType)
            {
                _sp_goods_type.spriteName = "ch_btn_img_0" + itemType;
            }
            else
            {
                _sp_goods_type.spriteName = "ch_btn_img_" + itemType;
            }

            _label_goods_amount.text = _m.reward.amount.ToString();

            for (int i = 0; i < _stars.Length; i++)
            {
                _stars[i].gameObject.SetActive(false);
            }

            // Lights the first gained_grade stars; grade 2 shows Grade1 and Grade2.
            for (int i = 0; i < _m.gained_grade; i++)
            {
                _stars[i].gameObject.SetActive(true);
            }
        }
        public void Challenge()
        {
            SharedData.instance.isPlayingChallengeWorld = true;
            if (SharedData.instance.isGameTestMode)
            {
                SharedData.instance.stage = _m.stage_num;
            }
            else
            {
                // Outside test mode the stage number is offset by 20000, so challenge stage 5
                // becomes stage 20005.
                SharedData.instance.stage = 20000 + _m.stage_num;
            }
           
            SceneManager.instance.ShowLayer("StageInfo_Layer", SceneManager.HidePrevLayerType.ONE, null);
        }
    }

}
