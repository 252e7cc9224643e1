using UnityEngine;

namespace Zenletia.Game {
	/// <summary>
	/// The rules of the puzzle board. The board is not part of this port: GameManager only hands
	/// this component on to the controllers that take it.
	/// </summary>
	public class GameLogic : MonoBehaviour {
	}
}
