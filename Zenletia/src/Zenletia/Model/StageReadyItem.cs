/*
 * Describes one stage-ready item: its GoodsType, atlas and icon names, title and frame, separate X
 * positions for English, Japanese and Chinese, a Japanese spacing, a limit and an opening stage.
 */
namespace Zenletia.Model {
	public class StageReadyItem {
		public GoodsType goodsType { get; set; }
		public string atlasName { get; set; }
		public string smallIcon { get; set; }
		public string largeIcon { get; set; }
		public string title { get; set; }
		public string frame { get; set; }
		/// <summary>
		/// These four are public fields rather than properties, unlike the rest.
		/// </summary>
		public string itemTypeKey;
		public string titleAtlasLocalizationKey;
		public string descIconAtlasName;
		public string descIconSpriteName;
		public int englishPositionX { get; set; }
		public int japanPositionX { get; set; }
		public int chinesePositionX { get; set; }
		public int japanSpacingX { get; set; }
		public int limit { get; set; }
		public int openStage { get; set; }
	}
}
