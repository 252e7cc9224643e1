/*
 * Checks which original price LimitedShop reports. In-app purchases give the yen or dollar price
 * by the language saved in PlayerPrefs, and a symbol-prefixed price by currency code, with "$0"
 * for a code it has no price for. Coin purchases give the plain price whatever the language.
 */
using UnityEngine;
using Xunit;
using Zenletia.Model;
using Zenletia.Player;

namespace Zenletia.Tests
{
	public class ModelTests
	{
		[Fact]
		public void LimitedShopPriceFollowsTheLanguage()
		{
			using (new Host())
			{
				LimitedShop shop = new LimitedShop { purchaseMethod = PurchaseMethod.IAP, originalPriceYen = 480, originalPriceDollor = 4.99, originalPrice = 30, originalPriceNTDollor = 150 };
				PlayerPrefs.SetString("LANGUAGE", "Japanese");
				Assert.Equal("480", shop.GetOriginalPrice());
				PlayerPrefs.SetString("LANGUAGE", "English");
				Assert.Equal("4.99", shop.GetOriginalPrice());
				Assert.Equal("¥480", shop.GetIapOriginalPrice("JPY"));
				Assert.Equal("NT$150", shop.GetIapOriginalPrice("TWD"));
				Assert.Equal("$0", shop.GetIapOriginalPrice("EUR"));
				shop.purchaseMethod = PurchaseMethod.COIN;
				Assert.Equal("30", shop.GetOriginalPrice());
			}
		}
	}
}
