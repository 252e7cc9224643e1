using UnityEngine;

namespace Zenletia.Tutorial {
    /// <summary>
    /// Takes the taps on the tutorial blocks (at "UI Root/TutorialManager"): a tapped block is
    /// selected, and tapping a second block of the same shape takes both off the board.
    /// </summary>
    public class TutorialManager : MonoBehaviour {

        private TutorialBlock selectedBlock;
        private TutorialBlock pressedBlock;

        public void OnPressBlock(GameObject block) {
            pressedBlock = block.GetComponent<TutorialBlock>();
        }

        /// <summary>
        /// A release on the block that was pressed completes a tap.
        /// </summary>
        public void OnReleaseBlock(GameObject block) {
            TutorialBlock tapped = pressedBlock;
            pressedBlock = null;
            if (tapped == null || tapped.gameObject != block) {
                return;
            }

            if (selectedBlock != null && selectedBlock != tapped && selectedBlock.shape == tapped.shape) {
                selectedBlock.Hide();
                tapped.Hide();
                selectedBlock = null;
            } else {
                selectedBlock = tapped;
            }
        }
    }
}
