/*
 * Pairs a stage number with a GoodsType and an amount; the empty constructor leaves each at its
 * default.
 */
namespace Zenletia.Model {
	public class StageReward {
		public StageReward() {
		}

		public int stageNum { get; set; }
		public GoodsType goodsType { get; set; }
		public int amount { get; set; }
	}
}
