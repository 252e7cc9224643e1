using System.Collections;
using Zenletia.Model;
using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The popup before a stage starts (the prefab "StageReady_Layer"): the buttons of the start
    /// items, with the product lists of the stage's reply (SharedData.outplayProducts), and the
    /// start, which plays the heart effect and goes to the game with the chosen items.
    /// </summary>
    public class StageReadyLayer : LayerManager
    {
        /// <summary>
        /// The easy, +3 sec and auto-hint item buttons, in that order.
        /// </summary>
        public EquipItemButton[] equipItemButtons;
        public StageReadyUseHeart useHeart;

        private static readonly GoodsType[] itemTypes = { GoodsType.EASY_ITEM, GoodsType.PLUS3SEC_ITEM, GoodsType.AUTOHINT_ITEM };

        public override void Initialize(params object[] param)
        {
            base.Initialize(param);
            for (int i = 0; i < equipItemButtons.Length; i++)
            {
                equipItemButtons[i].Initialize(itemTypes[i], SharedData.instance.outplayProducts, this);
            }
            Show();
        }

        private IEnumerator GameStart()
        {
            SharedData.instance.gameStart_EasyItemEquipped = equipItemButtons[0].IsOn;
            SharedData.instance.gameStart_Plus3SecItemEquipped = equipItemButtons[1].IsOn;
            SharedData.instance.gameStart_AutoHintItemEquipped = equipItemButtons[2].IsOn;
            yield return StartCoroutine(useHeart.PlayEffect());
            SceneManager.instance.GoToScene("Ingame");
        }
    }
}
