using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using Zenletia.Model;
using Zenletia.Support;

/// <summary>
/// The player's wallet on screen (the coin, diamond and heart labels of the scene's menu) and the
/// purchase of a product: bought with coins or diamonds, or through the store (IAP), always
/// confirmed by the server before anything is credited.
/// </summary>
public class CoinManager : SingletonGameobject<CoinManager>
{
    public UILabel coinLabel;
    public UILabel diamondLabel;
    public UILabel heartLabel;

    /// <summary>
    /// Shows the user's coins, diamonds and hearts.
    /// </summary>
    public void UpdateCoins()
    {
        User user = LocalInfo.instance.User;
        if (coinLabel != null)
        {
            coinLabel.text = user.totalCoin.ToString();
        }
        if (diamondLabel != null)
        {
            diamondLabel.text = user.totalDiamond.ToString();
        }
        if (heartLabel != null)
        {
            heartLabel.text = user.totalHeart.ToString();
        }
    }

    /// <summary>
    /// Buys the product after the player confirms msg. A coin or diamond price the wallet does not
    /// cover offers the shop of that currency instead. A store product is paid through IAP first;
    /// an unpaid answer ends the purchase with onFail and credits nothing. onDone gets the server's
    /// purchase results; onFail also runs when the player declines.
    /// </summary>
    public void BuyProduct(Product product, string msg, Action<List<PurchaseResult>> onDone = null, Action onFail = null)
    {
        User user = LocalInfo.instance.User;
        if (product.purchaseMethod == PurchaseMethod.COIN && product.salePrice > user.totalCoin)
        {
            OfferShop("Text.CoinLack", product, ProductGroup.COIN, onFail);
            return;
        }
        if (product.purchaseMethod == PurchaseMethod.DIAMOND && product.salePrice > user.totalDiamond)
        {
            OfferShop("Text.DiamondLack", product, ProductGroup.DIAMOND, onFail);
            return;
        }

        SceneManager.instance.ShowPopup(PopupLayer.PopupType.CONFIRM, SceneManager.HidePrevLayerType.NONE, msg, UIWidget.Pivot.Center, () =>
        {
            if (product.purchaseMethod == PurchaseMethod.IAP)
            {
                IAP.instance.Purchase(product, (paid, info) =>
                {
                    if (paid)
                    {
                        SendPurchase(product, onDone, onFail);
                    }
                    else if (onFail != null)
                    {
                        onFail();
                    }
                });
            }
            else
            {
                SendPurchase(product, onDone, onFail);
            }
        }, onFail);
    }

    /// <summary>
    /// Tells the player the price is not covered and opens the currency's shop on OK.
    /// </summary>
    private void OfferShop(string lackTerm, Product product, ProductGroup productGroup, Action onFail)
    {
        SceneManager.instance.ShowPopup(PopupLayer.PopupType.CONFIRM, SceneManager.HidePrevLayerType.NONE, string.Format(ScriptLocalization.Get(lackTerm), (int)product.salePrice), UIWidget.Pivot.Center, () =>
        {
            SceneManager.instance.ShowLayer("ShopLayer", SceneManager.HidePrevLayerType.NONE, productGroup);
        }, onFail);
    }

    /// <summary>
    /// The server books the purchase (api/shop/buy) and answers the user with the new wallet.
    /// </summary>
    private void SendPurchase(Product product, Action<List<PurchaseResult>> onDone, Action onFail)
    {
        Hashtable param = new Hashtable();
        param.Add("productId", product.productId);
        ApiRequest.Shop("buy", param).Call((Result result) =>
        {
            UpdateCoins();
            if (onDone != null)
            {
                onDone(result.purchaseResults);
            }
        }, (ApiErrorType errorType) =>
        {
            if (onFail != null)
            {
                onFail();
            }
        });
    }
}
