/*
 * Draws one level entry in a treasure's reward list. Awake caches the widgets and the level
 * label's original position and color. Init compares the treasure's current level with the entry's
 * level, shows the entry as reached or locked, then sets its reward image.
 */
using Zenletia.Model;
using Zenletia.Support;
using UnityEngine;

namespace Zenletia.World
{
    public class GridItemForTreasureFragment : MonoBehaviour
    {
        TreasureEffect _m;

        UILabel _label_lv;
        UILabel _label_complete;
        UISprite _sp_locked;
        UISprite _sp_product;
        UITexture _texture_treasure;
        UILabel _label_amount;

        Vector2 _originPosLV;
        Color _originColorLV;

        public bool isComplite;

        public void Awake()
        {
            _label_lv = transform.Find("LabelLV").GetComponent<UILabel>();
            _label_complete = transform.Find("LabelComplete").GetComponent<UILabel>();
            _sp_locked = transform.Find("SpLocked").GetComponent<UISprite>();
            _texture_treasure = transform.Find("TextureTreasure").GetComponent<UITexture>();
            _sp_product = transform.Find("SpProduct").GetComponent<UISprite>();
            _label_amount = transform.Find("LabelAmount").GetComponent<UILabel>();

            _originPosLV = _label_lv.transform.localPosition;
            // The three-argument Color constructor sets alpha to 1, so the stored color is opaque
            // whatever the label's alpha was.
            _originColorLV = new Color(_label_lv.color.r, _label_lv.color.g, _label_lv.color.b);
        }

        public void Init(TreasureEffect m,int nTreasureLevel)
        {
            _m = m;
            // A null entry returns before anything is changed, leaving the row as it was.
            if (_m == null) {
                return;
            }

            _label_amount.text = "x" + _m.val;
            _label_lv.text = "Lv" + _m.level;
            // An entry is reached when the treasure level is at least the entry level: at level 3,
            // entries of level 3 or below are reached and level 4 is locked. Reached entries move
            // the label to x = -8, show the complete label and drop the reward to half alpha.
            if(nTreasureLevel >= _m.level)
            {
                isComplite = true;
                _label_lv.transform.localPosition = new Vector2(-8, _originPosLV.y);

                _sp_locked.gameObject.SetActive(false);
                _label_complete.gameObject.SetActive(true);

                _label_lv.color = _originColorLV;
                _texture_treasure.alpha = _sp_product.alpha = _label_amount.alpha = 0.5f;
            }
            else
            {
                isComplite = false;
                _label_lv.transform.localPosition = _originPosLV;

                _sp_locked.gameObject.SetActive(true);
                _label_complete.gameObject.SetActive(false);

                _label_lv.color = new Color(195f / 255f, 180f / 255f, 149f / 255f);
                _texture_treasure.alpha = _sp_product.alpha = _label_amount.alpha = 1f;
            }

            _setRewardImg();
        }

        void _setRewardImg()
        {
            // Both images are cleared first so a reused row does not keep the previous reward.
            _texture_treasure.mainTexture = null;
            _sp_product.spriteName = null;

            if (_m == null) {
                return;
            }

            if (_m.goodsType != GoodsType.UNDEFINED)
            {
                ZenleTiaUtils.SetGoodsLargeIcon(_sp_product, _m.goodsType);
                _sp_product.MakePixelPerfect();
                // Scaling after MakePixelPerfect shrinks the icon to 60% of its native size.
                _sp_product.transform.localScale = _sp_product.transform.localScale * 0.6f;
            }
            else if (_m.pet != -1)
            {
                Pet petSpec = PetInspector.instance.GetPetInfo(_m.pet, true);
                _texture_treasure.mainTexture = PetInspector.instance.GetTextureMedium(petSpec.petString);
                _texture_treasure.MakePixelPerfect();
            }
        }
    }
}
