using UnityEngine;

namespace Zenletia.Game {
	/// <summary>
	/// One block of the puzzle board; here a block is only a target that effects fly to.
	/// </summary>
	public class Block : MonoBehaviour {
	}
}
