/*
 * Lists gift products that can be sent to a friend. Initialize starts GetGiftShopInfo, which waits
 * for the in-app product list, asks the server for the gift shop's products, then builds one list
 * row per product from a hidden template. Buying from a row goes through a guest-to-login switch
 * to the friend layer. That layer's callback reloads the products and refreshes the existing rows
 * in place.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using Zenletia.Common;
using Zenletia.Model;
using Zenletia.Support;
using UnityEngine;

namespace Zenletia.World
{

    public class GiftShopLayer : LayerManager
    {
        List<GiftShopItem> _giftListItems = new List<GiftShopItem>();

        GameObject _giftList;

        GameObject _giftListItem;

        UILabel _giftShopDescription;

        GameObject _jagumTermObj;

        GameObject _teukjungTermObj;

        List<Product> _products;

        public override void Initialize(params object[] param)
        {
            base.Initialize(param);
            StartCoroutine(GetGiftShopInfo());
        }

        #region Protected Functions
        protected override void GetRefObject()
        {
            Transform bodyTransform = transform;

            _giftList = bodyTransform.Find("Body/GiftList").gameObject;
            // GiftListItem is a template row: SetActiveStatus hides it, and Show clones it under
            // GiftList once per product.
            _giftListItem = bodyTransform.Find("Body/GiftListItem").gameObject;

            _giftShopDescription = transform.Find("Banner/Description").GetComponent<UILabel>();

            _jagumTermObj = transform.Find("Body/Caution_Text1").gameObject;
            _teukjungTermObj = transform.Find("Body/Caution_Text2").gameObject;
        }

        protected override void SetActiveStatus()
        {
            _giftListItem.SetActive(false);
        }
        #endregion // Protected Functions

        IEnumerator GetGiftShopInfo()
        {
            SingletonGameobject<IAP>.instance.RequestProductList(null);

            SceneManager.instance.ShowLoading();

            // Polls every 0.1 s; timer passes 100 on the 101st pass, so the wait gives up after
            // about ten seconds if the product count stays zero.
            int timer = 0;

            while (true)
            {
                timer++;

                if (SingletonGameobject<IAP>.instance.ProductCount > 0)
                    break;

                if (timer > 100)
                    break;

                yield return new WaitForSeconds(0.1f);
            }

            SceneManager.instance.HideLoading();

            // On an empty store the layer is hidden and an error popup shown, and nothing more is
            // asked.
            if (SingletonGameobject<IAP>.instance.ProductCount == 0)
            {
                SceneManager.instance.onPlayAnim = false;
                SceneManager.instance.HideLayer(() =>
                {
                    string message = ScriptLocalization.Get("Text.ApiError.Unreachable");
                    SceneManager.instance.ShowPopup(PopupLayer.PopupType.GENERAL, SceneManager.HidePrevLayerType.NONE, message, UIWidget.Pivot.Center, null, null);
                });
                yield break;
            }

            Hashtable ht = new Hashtable();
            ht.Add("petHash", PetInspector.instance.petHash);
            // A failed request closes the layer, which ends the wait loop below with it.
            ApiRequest.Shop("gift", ht).Call(result =>
            {
                _products = result.products;
                SharedData.instance.giftOnePlusOne = result.giftOnePlusOne;
            },
            errorType =>
            {
                Zenletia.Support.Logger.Debug(errorType.ToString());
                SceneManager.instance.onPlayAnim = false;
                Close();
            });

            // Show runs only once the success callback has filled _products.
            while (_products == null)
                yield return new WaitForSeconds(0.1f);

            Show();
        }


        void Show()
        {
            _giftListItems.Clear();
            for (int i = 0; i < _products.Count; ++i)
            {
                // Each product gets a cloned row whose click callback is GiftBuy. The row is kept
                // in _giftListItems so UpdateGiftShopCR can refresh it later.
                GameObject go = NGUITools.AddChild(_giftList, _giftListItem);
                go.SetActive(true);

                GiftShopItem item = go.GetComponent<GiftShopItem>();
                item.Init(_products[i]);
                item.OnClickItem = GiftBuy;

                _giftListItems.Add(item);
            }

            // The scroll position is reset before the grid lays out the newly added rows.
            _giftList.GetComponent<UIScrollView>().ResetPosition();
            _giftList.GetComponent<UIGrid>().Reposition();

            // The banner switches to its event text when the server sets giftOnePlusOne.
            if (SharedData.instance.giftOnePlusOne == false)
                _giftShopDescription.text = ScriptLocalization.Get("Text.MedalSlot.Description");
            else
                _giftShopDescription.text = ScriptLocalization.Get("Text.MedalSlot.Description.Event");

            // Both caution texts show only when the stored LANGUAGE preference equals "Japanese",
            // the name of SystemLanguage.Japanese.
            if (PlayerPrefs.GetString("LANGUAGE").Equals(SystemLanguage.Japanese.ToString()))
            {
                _jagumTermObj.SetActive(true);
                _teukjungTermObj.SetActive(true);
            }
            else
            {
                _jagumTermObj.SetActive(false);
                _teukjungTermObj.SetActive(false);
            }

            Show(null, null);
        }

        void GiftBuy(Product product)
        {
            // The friend layer opens only inside SwitchToLoginUserIfGuest's callback. It receives
            // SEND_GIFT, the product and a callback that reloads the shop.
            SingletonGameobject<SNS>.instance.SwitchToLoginUserIfGuest(() =>
            {
                SceneManager.instance.ShowLayer("GameFriend_Layer", SceneManager.HidePrevLayerType.NONE, GAMEFRIENDLAYER_TYPE.SEND_GIFT, product,
                (System.Action)(() =>
                {
                    UpdateGiftShop();
                }));
            });
        }

        void UpdateGiftShop()
        {
            StartCoroutine(UpdateGiftShopCR());
        }

        IEnumerator UpdateGiftShopCR()
        {
            // Clearing _products makes the wait loop below block until the new response arrives.
            _products = null;

            Hashtable ht = new Hashtable();
            ht.Add("petHash", PetInspector.instance.petHash);
            ApiRequest.Shop("gift", ht).Call(result =>
            {
                _products = result.products;
                SharedData.instance.giftOnePlusOne = result.giftOnePlusOne;
            },
            errorType =>
            {
                Zenletia.Support.Logger.Debug(errorType.ToString());
            });

            while (_products == null)
                yield return new WaitForSeconds(0.1f);

            if (SharedData.instance.giftOnePlusOne == false)
                _giftShopDescription.text = ScriptLocalization.Get("Text.MedalSlot.Description");
            else
                _giftShopDescription.text = ScriptLocalization.Get("Text.MedalSlot.Description.Event");

            // Rows are matched to the new products by position, so row i receives product i of the
            // fresh response.
            for (int i = 0; i < _giftListItems.Count; ++i)
            {
                _giftListItems[i].UpdateGiftShopItem(_products[i]);
            }
        }

        void ShowLineJagumTerms()
        {
            SingletonGameobject<SNS>.instance.ShowSNSJagumTerms();
        }

        void ShowLineTeukjungTerms()
        {
            SingletonGameobject<SNS>.instance.ShowSNSTeukjungTerms();
        }

        void Close()
        {
            SceneManager.instance.HideLayer(null);
        }

    }
}
