using System.Collections;
using UnityEngine;
using Zenletia.Model;
using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The gate on a world's last area. It is open for the worlds the player has passed, locked
    /// otherwise; the lock can be opened (LOCK_ENABLE) once the player has cleared the world's last
    /// stage. A "new" marker shows while the world has star collection rewards to claim.
    /// </summary>
    public class WorldGate : MonoBehaviour
    {
        public GameObject openObject;
        public GameObject lockDisableObject;
        public GameObject lockEnableObject;
        public GameObject starCollectionRewardNew;

        public void Init(WorldInfo worldInfo)
        {
            transform.localPosition = worldInfo.gatePosition.GetPosition();

            User user = LocalInfo.instance.User;
            GATE_MODE mode = GATE_MODE.LOCK_DISABLE;
            if (worldInfo.num < user.activeWorld)
            {
                mode = GATE_MODE.OPEN;
            }
            else if (worldInfo.num == user.activeWorld && user.maxClearedStage >= worldInfo.stages[worldInfo.stages.Count - 1].num)
            {
                mode = GATE_MODE.LOCK_ENABLE;
            }
            ShowMode(mode);

            starCollectionRewardNew.SetActive(SharedData.instance.rewardExistWorlds != null && SharedData.instance.rewardExistWorlds.Contains(worldInfo.num));
        }

        /// <summary>
        /// Shows the gate in the new mode; a tween on target then plays, and the coroutine ends
        /// when it has finished.
        /// </summary>
        public IEnumerator ChangeGateMode(GATE_MODE mode, GameObject target)
        {
            ShowMode(mode);

            UITweener tween = target.GetComponent<UITweener>();
            if (tween != null)
            {
                tween.ResetToBeginning();
                tween.PlayForward();
                yield return StartCoroutine(ZenleTiaUtils.WaitForTweerDone(tween));
            }
        }

        public void HideStarCollectionRewardNew()
        {
            starCollectionRewardNew.SetActive(false);
        }

        private void ShowMode(GATE_MODE mode)
        {
            openObject.SetActive(mode == GATE_MODE.OPEN);
            lockDisableObject.SetActive(mode == GATE_MODE.LOCK_DISABLE);
            lockEnableObject.SetActive(mode == GATE_MODE.LOCK_ENABLE);
        }
    }
}
