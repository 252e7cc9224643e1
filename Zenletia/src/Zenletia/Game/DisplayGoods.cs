using UnityEngine;
using Zenletia.Model;
using Zenletia.Support;

namespace Zenletia.Game {
	/// <summary>
	/// Shows goods as an icon made under a parent (e.g. a grid of rewards).
	/// </summary>
	public static class DisplayGoods {

		/// <summary>
		/// Adds a child "Goods" with the goods' small icon and, when <paramref name="showAmount"/>,
		/// a child label "Amount" reading "x{amount}".
		/// </summary>
		public static void FromGoods(Goods goods, GameObject parent, bool showAmount) {
			GameObject item = NGUITools.AddChild(parent);
			item.name = "Goods";

			UISprite icon = item.AddComponent<UISprite>();
			ZenleTiaUtils.SetGoodsSmallIcon(icon, goods.goodsType);
			icon.MakePixelPerfect();

			if (showAmount) {
				GameObject amount = NGUITools.AddChild(item);
				amount.name = "Amount";
				amount.AddComponent<UILabel>().text = "x" + goods.amount;
			}
		}
	}
}
