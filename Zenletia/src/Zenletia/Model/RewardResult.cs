/*
 * Bundles a list of Goods with a list of UserPet; both fields are null until assigned.
 */
using System.Collections.Generic;

namespace Zenletia.Model {
	public class RewardResult {
		public List<Goods> goodsList;
		public List<UserPet> petList;
	}
}
