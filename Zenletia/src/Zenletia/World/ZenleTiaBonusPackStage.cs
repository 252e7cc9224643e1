/*
 * Draws one reward slot of the bonus pack map and claims its reward. Awake caches the child
 * widgets. SetStageInfo hides them all, stores the result, shows a pet or goods reward and then
 * picks one of three states. OnClickAccept sends the stage number to the server. On success it
 * marks the slot received, notifies the owning layer through OnAccept and opens a result layer for
 * the goods or pets granted.
 */
using System.Collections;
using Zenletia.Model;
using Zenletia.Support;
using I2.Loc;
using UnityEngine;

namespace Zenletia.World
{
	public class ZenleTiaBonusPackStage : MonoBehaviour {

		private GameObject _petInfo;
		private UITexture _petInfoIcon;
		private UISprite _petInfoGrade;

		private GameObject _itemInfo;
		private UISprite _itemInfoIcon;
		private UILabel _itemInfoAmount;

		private GameObject _stageNum;
		private UILabel _stageNumText;
		private GameObject _acceptButton;
		private GameObject _clear;

		/// <summary>
		/// Set by SetStageInfo and read by the layer's Accept and by OnClickAccept; its receive
		/// flag is set locally after a successful claim.
		/// </summary>
		public LevelItemResult levelItemResult;
		
		public delegate void CallBackOnAccept();
		/// <summary>
		/// Assigned by the layer and invoked after a successful claim, so the layer can recheck all
		/// stages.
		/// </summary>
		public CallBackOnAccept OnAccept;

		void Awake() {
			Transform trans = base.transform;

			_petInfo = trans.Find ("Pet").gameObject;
			_petInfoIcon = trans.Find ("Pet/Icon").GetComponent<UITexture> ();
			_petInfoGrade = trans.Find ("Pet/Grade").GetComponent<UISprite> ();

			_itemInfo = trans.Find ("Item").gameObject;
			_itemInfoIcon = trans.Find ("Item/Icon").GetComponent<UISprite> ();
			_itemInfoAmount = trans.Find("Item/Amount").GetComponent<UILabel>();

			_stageNum = trans.Find ("StageNum").gameObject;
			_stageNumText = trans.Find ("StageNum/Text").GetComponent<UILabel> ();
			_acceptButton = trans.Find ("AcceptButton").gameObject;

			_clear = trans.Find ("Clear").gameObject;
		}

		public void SetStageInfo(LevelItemResult levelItemResult, bool isPurchased) {
			// Every widget is hidden first so that a redraw, such as the one after a purchase,
			// never leaves the previous state showing.
			_petInfo.SetActive (false);
			_itemInfo.SetActive (false);
			_stageNum.SetActive (false);
			_acceptButton.SetActive (false);
			_clear.SetActive (false);

			this.levelItemResult = levelItemResult;

			// A pet reward (rewardPet above -1) takes priority over goods; a slot with neither
			// shows no reward widget.
			if (this.levelItemResult.rewardPet > -1) {
				_petInfo.SetActive(true);

				Pet pet = PetInspector.instance.GetPetInfo (this.levelItemResult.rewardPet, true);
				if (pet != null) {
					_petInfoIcon.mainTexture = PetInspector.instance.GetTextureLarge (pet.petString);
					_petInfoGrade.spriteName = PetInspector.instance.GetGradeSpriteName (this.levelItemResult.rewardPet);
				}
			} else if (this.levelItemResult.rewardGoodsType != GoodsType.NONE) {
				_itemInfo.SetActive(true);

                ZenleTiaUtils.SetGoodsSmallIcon(_itemInfoIcon, this.levelItemResult.rewardGoodsType);

                // MakePixelPerfect resets the sprite to its native size so width holds the
                // sprite's own width; scaling by 90 / width then shows every icon 90 units wide,
                // e.g. width 45 gives scale 2.
                _itemInfoIcon.MakePixelPerfect();
                float itemInfoIconScale = 90f / _itemInfoIcon.width;
                _itemInfoIcon.transform.localScale = new Vector3(itemInfoIconScale, itemInfoIconScale, 1f);

                if (this.levelItemResult.rewardGoodsType != GoodsType.NONE) {
                    _itemInfoAmount.text = string.Format("x{0}", this.levelItemResult.rewardAmount);
                } else if (this.levelItemResult.rewardSubGoodsType != GoodsType.NONE) {
                    _itemInfoAmount.text = string.Format("x{0}", this.levelItemResult.rewardSubAmount);
                } else {
                    _itemInfoAmount.text = "x1";
                }
			}

			// A received slot shows the clear mark. A purchased slot whose stage is at or below
			// maxClearedStage shows the accept button. Any other slot shows the stage that must be
			// cleared.
			if (this.levelItemResult.receive) {
				_clear.SetActive(true);
			} else {
				if (isPurchased) {
					if (this.levelItemResult.stage <= LocalInfo.instance.User.maxClearedStage) {
						_acceptButton.SetActive(true);
					} else {
						_stageNum.SetActive(true);
						_stageNumText.text = string.Format(ScriptLocalization.Get("Text.ZenleTiaBonusPack.StageNum"), this.levelItemResult.stage);
					}
				} else {
					_stageNum.SetActive(true);
					_stageNumText.text = string.Format(ScriptLocalization.Get("Text.ZenleTiaBonusPack.StageNum"), this.levelItemResult.stage);
				}
			}
		}

		private void OnClickAccept() {
			Hashtable hash = new Hashtable ();
			// The server identifies the reward being claimed by this stageNum key.
			hash.Add ("stageNum", levelItemResult.stage);

			ApiRequest.ZenleTiaBonusPackAccept (hash).Call ((Result result) => {
				// The slot is marked received and OnAccept is called before any result popup
				// opens, so the layer's Accept already counts this stage as received.
				levelItemResult.receive = true;
				_clear.SetActive(true);
				_acceptButton.SetActive(false);
				
				if (OnAccept != null) {
					OnAccept();
				}

				// Granted goods take precedence over pets; the popup shows the slot's own reward
				// data and falls back to one coin when no goods type is set.
				if (result.rewardResult.goodsList != null && result.rewardResult.goodsList.Count > 0) {
					// Display ItemResultLayer
					Goods goods = new Goods ();
					if (levelItemResult.rewardGoodsType != GoodsType.NONE) {
						goods.goodsType = levelItemResult.rewardGoodsType;
						goods.amount = levelItemResult.rewardAmount;
					} else if (levelItemResult.rewardSubGoodsType != GoodsType.NONE) {
						goods.goodsType = levelItemResult.rewardSubGoodsType;
						goods.amount = levelItemResult.rewardSubAmount;
					} else {
						goods.goodsType = GoodsType.COIN;
						goods.amount = 1;
					}
					SceneManager.instance.ShowLayer ("ItemResultLayer", SceneManager.HidePrevLayerType.NONE, new object[]{goods, null});
				} else if (result.rewardResult.petList != null && result.rewardResult.petList.Count > 0) {
					// Display PetSpinResultLayer
					string type = "ZENLETIA_BONUS_PACK";
					bool showLevelIconAnim = false;
					bool levelIconZoomEffect = true;

					SceneManager.instance.ShowLayer ("PetSpinResultLayer", SceneManager.HidePrevLayerType.NONE, new object[]{type, result.rewardResult.petList, showLevelIconAnim, levelIconZoomEffect});
				}

			}, (ApiErrorType errorType) => {

				// On failure only the error is logged; the accept button stays visible and receive
				// stays false, so the claim can be tried again.
				Logger.Debug(errorType.ToString ());

			});

		}
	}
}
