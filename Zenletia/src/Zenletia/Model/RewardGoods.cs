/*
 * Extends Goods with pet, costume and treasure ids as plain fields; the strings start null and the
 * int starts at 0.
 */
namespace Zenletia.Model {
	public class RewardGoods : Goods {
		public int petId;
		public string costumeId;
		public string treasureId;
	}
}
