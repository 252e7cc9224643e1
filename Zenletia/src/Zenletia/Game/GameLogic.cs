using UnityEngine;

namespace Zenletia.Game {
	/// <summary>
	/// The rules of the puzzle board. GameManager only hands this component on to the controllers
	/// that take it.
	/// </summary>
	public class GameLogic : MonoBehaviour {
	}
}
