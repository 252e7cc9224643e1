using UnityEngine;

namespace Zenletia.Tutorial {
    /// <summary>
    /// Runs the tutorial board (at "UI Root/TutorialManager"): the blocks take their shapes and flip
    /// over to show their pictures, a tapped block is selected, and tapping a second block of the
    /// same shape draws the guide line between the two, then takes both off the board.
    /// </summary>
    public class TutorialManager : MonoBehaviour {

        public TutorialBlock[] blocks;
        /// <summary>The shape (picture number) of each block.</summary>
        public int[] shapes;
        public TutorialLineDraw lineDraw;

        private TutorialBlock selectedBlock;
        private TutorialBlock pressedBlock;

        void Start() {
            for (int i = 0; i < blocks.Length; i++) {
                blocks[i].shape = shapes[i];
                blocks[i].screenPosition = blocks[i].transform.localPosition;
                blocks[i].Rolling(1, shapes[i]);
            }
        }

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
                TutorialBlock first = selectedBlock;
                selectedBlock = null;
                float[,] points = { { first.screenPosition.x, first.screenPosition.y }, { tapped.screenPosition.x, tapped.screenPosition.y } };
                lineDraw.StartCoroutine(lineDraw.DrawLines(points, () => {
                    lineDraw.DestroyLine();
                    first.Hide();
                    tapped.Hide();
                }));
            } else {
                selectedBlock = tapped;
            }
        }
    }
}
