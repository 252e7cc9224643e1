using Zenletia.Model;
using Zenletia.Support;

namespace Zenletia.Extensions {
	/// <summary>
	/// Goods icons on a sprite, as ZenleTiaUtils sets them.
	/// </summary>
	public static class UISpriteExtensions {

		public static void SetGoodsRewardIcon(this UISprite sprite, GoodsType type) {
			ZenleTiaUtils.SetGoodsRewardIcon(sprite, type);
		}

		public static void SetGoodsSmallIcon(this UISprite sprite, GoodsType type) {
			ZenleTiaUtils.SetGoodsSmallIcon(sprite, type);
		}
	}
}
