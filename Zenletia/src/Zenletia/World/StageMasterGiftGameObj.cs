/*
 * Drives a world-map character whose body and hand sprites are tinted by the world type of a
 * stage. SetMaster fills in the sprite names once, Update plays the hand frames in a
 * back-and-forth loop, and a click toggles a list balloon of all gifts that hides by itself after
 * two seconds.
 */
using UnityEngine;
using Zenletia.Support;

namespace Zenletia.World {
    public class StageMasterGiftGameObj : MonoBehaviour {
        public UISprite bodySprite;
        public UISprite bodyAniSprite;
        public UISprite giftBalloon;

        public GameObject AllGiftListBalloon;

        private string bodySpriteName = "wm_mg_body_{0}";
        /// <summary>
        /// Eight frames that run 1 to 5 and back through 4, 3, 2, so the loop plays back and forth
        /// without repeating frame 1 or 5. SetMaster replaces the {0} in these entries in place.
        /// </summary>
        private string[] handsSpriteNames = new string[] { 
            "wm_mg_hand_{0}_1", "wm_mg_hand_{0}_2", "wm_mg_hand_{0}_3", "wm_mg_hand_{0}_4",
            "wm_mg_hand_{0}_5", "wm_mg_hand_{0}_4", "wm_mg_hand_{0}_3", "wm_mg_hand_{0}_2",
        };

        private int currentFrame = 0;
        private float currentTime = 0f;

        private int stageNum;

        public void SetGiftBallonDepth(int depth)
        {
            giftBalloon.depth = depth;
        }

        void Start()
        {
            currentFrame = 0;
        }

        /// <summary>
        /// Moves to the next frame once more than 0.05 s has built up, then resets the timer to
        /// zero and drops any extra time. After frame index 7 it wraps to 0.
        /// </summary>
        void Update()
        {
            if (null == bodyAniSprite) return;

            currentTime += Time.deltaTime;
            if (0.05f < currentTime)
            {
                currentFrame++;
                currentTime = 0f;

                if (currentFrame >= handsSpriteNames.Length)
                {
                    currentFrame = 0;
                }

                this.bodyAniSprite.spriteName = handsSpriteNames[currentFrame];
                this.bodyAniSprite.MakePixelPerfect();
            }

        }

        /// <summary>
        /// The world type's ToString() result is put into every hand frame name and the body name,
        /// so the sprite atlas must have a name for each world type.
        /// </summary>
        public void SetMaster(int stageNum)
        {
            this.stageNum = stageNum;

            string masterColor = WorldInitializer.instance.FindWolrdType(stageNum).ToString();
            for (int i = 0; i < handsSpriteNames.Length; i++)
            {
                handsSpriteNames[i] = string.Format(handsSpriteNames[i], masterColor);
            }
            this.bodySprite.spriteName = string.Format(bodySpriteName, masterColor);
            this.bodySprite.MakePixelPerfect();
        }

        /// <summary>
        /// True while the gift list is open; OnClickRabbit uses it to decide between opening and
        /// closing.
        /// </summary>
        private bool isShowingAllGift = false;

        /// <summary>
        /// The first click fades the small balloon, scales the list in, plays a sound and schedules
        /// a hide. A second click while the list is open cancels that timer and hides the list at
        /// once.
        /// </summary>
        void OnClickRabbit()
        {
            if (!this.isShowingAllGift) {
                this.isShowingAllGift = true;
                giftBalloon.gameObject.GetComponent<TweenAlpha>().PlayForward();
                AllGiftListBalloon.SetActive(true);
                AllGiftListBalloon.GetComponent<TweenScale>().PlayForward();
                SoundManager.instance.PlaySound("se_popup_input", false);

                // Invoke finds the method by its name, so renaming HideAllGifts breaks the
                // automatic hide.
                Invoke("HideAllGifts", 2f);
            } else {
                CancelInvoke("HideAllGifts");
                HideAllGifts();
            }
        }

        /// <summary>
        /// Plays both tweens in reverse and clears the flag, so the next click opens the list
        /// again.
        /// </summary>
        private void HideAllGifts() {
            giftBalloon.gameObject.GetComponent<TweenAlpha>().PlayReverse();
            AllGiftListBalloon.SetActive(true);
            AllGiftListBalloon.GetComponent<TweenScale>().PlayReverse();
            this.isShowingAllGift = false;
        }
    }
}
