/*
 * Shows a five-stage bonus pack map and lets the user buy the pack or claim stage rewards.
 * Initialize starts a coroutine that polls the store's product list behind a loading indicator; if
 * no products arrive, the layer hides itself and shows an unreachable-server popup. Otherwise it
 * asks the server for the pack data and waits for the success callback to fill the event and
 * product fields. Show then fills the description, picks buy mode or done mode and configures each
 * stage widget. Stage widgets call back Accept after a claim, and OnClickBuy switches the layer to
 * done mode after a purchase.
 */
using System.Collections;
using System.Collections.Generic;
using Zenletia.Common;
using Zenletia.Model;
using Zenletia.Support;
using I2.Loc;
using UnityEngine;

namespace Zenletia.World
{
	public class ZenleTiaBonusPackLayer : WorldPopupLayer {

		/// <summary>
		/// Number of stage widgets looked up as Map/Stages/Stage1 to Stage5, and the length of the
		/// array that Show and OnClickBuy loop over.
		/// </summary>
		private const int STAGES_COUNT = 5;

		private UILabel _mapDesc;

		private ZenleTiaBonusPackStage[] _zenletiaBonusPackStages = new ZenleTiaBonusPackStage[STAGES_COUNT];

		private GameObject _buyButton;
		private UILabel _buyButtonPrice;
		private UILabel _buyDesc;

		private GameObject _doneButton;

		private UITexture _decoPet;

		/// <summary>
		/// Filled only by the server's success callback; its becoming non-null is what ends the
		/// wait loop and lets Show run.
		/// </summary>
		private LevelItemEvent _levelItemEvent;
		private List<Product> _products;

		public override void Initialize (params object[] param)
		{
			base.Initialize (param);

			// The layer becomes visible only when this coroutine reaches Show.
			StartCoroutine(GetZenleTiaBonusPackInfo());
		}

		protected override void GetRefObject ()
		{
			Transform trans = base.transform;

			_mapDesc = trans.Find ("Map/Desc2").GetComponent<UILabel> ();

			for(int i=0; i<STAGES_COUNT; i++) {
				_zenletiaBonusPackStages[i] = trans.Find ("Map/Stages/Stage" + (i+1)).GetComponent<ZenleTiaBonusPackStage>();
			}

			_buyButton = trans.Find ("BuyButton").gameObject;
			_buyButtonPrice = trans.Find ("BuyButton/Price").GetComponent<UILabel> ();
			_buyDesc = trans.Find ("BuyDesc").GetComponent<UILabel>();

			_doneButton = trans.Find ("DoneButton").gameObject;

			_decoPet = trans.Find ("Background/Pet").GetComponent<UITexture>();
		}

		protected override void SetActiveStatus ()
		{
			// Hides both purchase widgets and the done button so that Show can turn on exactly one
			// mode.
			_buyButton.SetActive(false);
			_buyDesc.gameObject.SetActive(false);
			_doneButton.SetActive(false);
		}

		/// <summary>
		/// GetTanTan情報.
		/// </summary>
		/// <returns>The ZenleTiaBonusPack情報.</returns>
		private IEnumerator GetZenleTiaBonusPackInfo ()
		{
			//    プロダクト取得
			IAP.instance.RequestProductList (null);

			SceneManager.instance.ShowLoading ();

			// Counts polls; the loop breaks on the 101st check, so with 0.1 s waits the store gets
			// roughly 10 seconds to deliver products.
			int timer = 0;

			while (true) {
				timer++;

				if (IAP.instance.ProductCount > 0) {
					break;
				}

				if (timer > 100) {
					break;
				}

				yield return new WaitForSeconds(0.1f);
			}
			SceneManager.instance.HideLoading ();

			// With no products the layer is hidden and an unreachable-server popup is shown, and
			// nothing more is asked.
			if (IAP.instance.ProductCount == 0) {
				SceneManager.instance.onPlayAnim = false;
				SceneManager.instance.HideLayer (() => {
					string message = ScriptLocalization.Get("Text.ApiError.Unreachable");
					
					SceneManager.instance.ShowPopup(PopupLayer.PopupType.GENERAL, SceneManager.HidePrevLayerType.NONE, message, UIWidget.Pivot.Center);
				});
				yield break;
			}
			
			//    tan_tan_bonus_pack取得
			ApiRequest
				.ZenleTiaBonusPack ()
					.Call ((Result result) => {
						_levelItemEvent = result.levelItemEvent;
						_products = result.products;
					}, (ApiErrorType errorType) => {
						
						Logger.Debug(errorType.ToString ());
						OnClickClose();
					});
			
			// Polls every 0.1 s until the success callback has stored the event.
			while (_levelItemEvent == null) {
					yield return new WaitForSeconds (0.1f);
			}
				
			Show ();
		}

		private void Show() {
			// Set when the server returned no product, so every stage is drawn as if the pack were
			// already purchased.
			bool isDone = false;

			// description
			_mapDesc.text = string.Format(ScriptLocalization.Get("Text.ZenleTiaBonusPack.Desc2"), _levelItemEvent.allowStage);

			// buy or done button
			if (_products != null && _products.Count > 0) {
				_buyButton.SetActive(true);
				_buyDesc.gameObject.SetActive(true);

				// Only the first product is priced, described and sold.
				_buyButtonPrice.text = IAP.instance.GetPriceString (_products[0]," ");

				_buyDesc.text = string.Format(ScriptLocalization.Get("Text.ZenleTiaBonusPack.Buy.Desc"), _products [0].totalGoodsAmount);
			} else {
				_doneButton.SetActive(true);
				isDone = true;
			}

			// info
			if (_levelItemEvent.levelItemDetails != null && _levelItemEvent.levelItemDetails.Count > 0) {
				for (int i=0; i<_zenletiaBonusPackStages.Length; i++) {
					if (_levelItemEvent.levelItemDetails [i] != null) {
						_zenletiaBonusPackStages [i].SetStageInfo (_levelItemEvent.levelItemDetails [i], isDone);
						_zenletiaBonusPackStages [i].OnAccept = Accept;

						// Only the entry at index Count - 1 sets the background pet: if it rewards
						// a pet (rewardPet above -1) and that pet is found, its large texture
						// decorates the layer.
						if (i == _levelItemEvent.levelItemDetails.Count - 1) {
							if (_levelItemEvent.levelItemDetails [i].rewardPet > -1) {
								Pet pet = PetInspector.instance.GetPetInfo(_levelItemEvent.levelItemDetails [i].rewardPet, true);
								if (pet != null) {
									_decoPet.mainTexture = PetInspector.instance.GetTextureLarge (pet.petString);
								}
							}
						}
					} else {
						continue;
					}
				}
			}

			base.Show ();
		}

		private void Accept() {
			bool isNotReceive = true;
			// 보상을 모두 수령했는지 체크
			for(int i=0; i<_zenletiaBonusPackStages.Length; i++) {
				// Returns early while any unclaimed stage is at or below the user's highest
				// cleared stage, so shared state and the menu are updated only once no claimable
				// reward remains.
				if (! _zenletiaBonusPackStages[i].levelItemResult.receive && _zenletiaBonusPackStages[i].levelItemResult.stage <= LocalInfo.instance.User.maxClearedStage) {
					return;
				}

				// isNotReceive stays true only when every stage has been received; with all five
				// received the shared display is cleared, but if stage 5 is still locked only its
				// new-reward flag is reset.
				if (! _zenletiaBonusPackStages[i].levelItemResult.receive) {
					isNotReceive = false;
				}
			}

			if (isNotReceive) {
				SharedData.instance.levelItemDisplay = null;
			} else {
				SharedData.instance.levelItemDisplay.newReward = false;
			}

			WorldInitializer.instance.menu.SetZenleTiaBonusPack();
		}

		private void OnClickBuy() {
			if (_products == null || _products.Count == 0) {
				return;
			}
			
			// After a completed purchase the layer switches to done mode and redraws each stage
			// with isPurchased true, so stages already reached show their accept buttons.
			CoinManager.instance.BuyProduct(_products[0], ScriptLocalization.Get("Text.ZenleTiaBonusPack.Buy.Question"), (List<PurchaseResult> results) => {

				_buyButton.SetActive(false);
				_buyDesc.gameObject.SetActive(false);
				_doneButton.SetActive(true);
				
				if (_levelItemEvent.levelItemDetails != null && _levelItemEvent.levelItemDetails.Count > 0) {
					for (int i=0; i<_zenletiaBonusPackStages.Length; i++) {
						if (_levelItemEvent.levelItemDetails [i] != null) {
							_zenletiaBonusPackStages [i].SetStageInfo (_levelItemEvent.levelItemDetails [i], true);
						} else {
							continue;
						}
					}
				}				
			}, null);
		}

		private void OnClickClose() {
			Close();
		}
	}
}
