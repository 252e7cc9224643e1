using LitJson;
using UnityEngine;
using Xunit;
using Zenletia.Model;
using Zenletia.Player;

namespace Zenletia.Tests
{
	public class ModelTests
	{
		[Fact]
		public void WorldInfoFindsStagesAndTheirPositions()
		{
			WorldInfo world = JsonMapper.ToObject<WorldInfo>(
				"{\"num\":2,\"positionOrder\":1,\"hasGate\":\"true\",\"isLastWorld\":\"True\",\"stages\":[{\"num\":11,\"position\":{\"x\":10.5,\"y\":-20}},{\"num\":12,\"position\":{\"x\":3,\"y\":4}}]}");

			Assert.True(world.IsExistStageNum(12));
			Assert.False(world.IsExistStageNum(13));
			Assert.Equal(2, world.GetStageIndex(12));
			Assert.Equal(-1, world.GetStageIndex(13));
			Assert.Equal(new Vector3(10.5f, -20f, 0), world.GetStage(11).position.GetPosition());
			Assert.Null(world.GetStage(99));
			Assert.True(world.HasGate());
			Assert.False(world.IsLastWorld());

			WorldInfo copy = world.ShallowCopy();
			copy.stages[0].num = 99;
			Assert.Equal(11, world.stages[0].num);
		}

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
