/*
 * Pairs a pet number with an amount, as plain int fields that both start at 0.
 */
namespace Zenletia.Model {
	public class RewardPet {
		public int pet;
		public int amount;
	}
}
