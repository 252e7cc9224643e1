using UnityEngine;

namespace Zenletia.Model
{
	/// <summary>
	/// Display assets for one item type; icons are looked up by name inside atlasName.
	/// </summary>
	public class ItemAssetInfo
	{
		public int type;

		// item image asset
		public string atlasName;
		public string	smallIcon;		// スモールアイコン	（インベントリ表示中アイコン）
		public string	largeIcon;		// ラージアイコン		（インベントリ表示後アイコン）
		public string rewardIcon;		// リワードアイコン
		public string	name;			// アイテム表示名		(かなだけ）
		public string nameWithNewLine;  // 改行付きアイテム表示名 (かな改行かな） Font変更の為、通常と分ける
	}
}
