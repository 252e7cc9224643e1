/*
 * Base behaviour for NGUI panels that slide on screen and away again. Initialize parks the panel
 * hidden, with panel depth -1 and its position pushed back by postionPrevShow. A subclass then
 * calls Show, which restores the depth, takes a sorting layer, locks the back button and tweens
 * the panel in from an edge. Hide or Release tweens it out and then destroys or deactivates it,
 * reusing the same TweenPosition.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Zenletia.World;

namespace Zenletia.Support
{
    public class LayerManager : MonoBehaviour
    {
        public string param;
        public delegate void DelegateActivated();
        public delegate void DelegateActivated2(string sParam);
        public delegate void __OnDeactivated();
        public DelegateActivated OnActivatedFromBack;
        public DelegateActivated2 OnActivatedFromBack2;
        public __OnDeactivated OnDeactivated;
        public System.Action backBtn;

        [HideInInspector]
        public bool isNextAction;

        bool isBackBtn;

        int depth;

        TweenPosition tween;

        public enum Direction
        {
            NONE,
            TOP,
            BOTTOM,
            LEFT,
            RIGHT
        }

        Direction direction;

        Vector3 originPos;

        string originLayer;

        /// <summary>
        /// Added in Initialize and subtracted again in Show, so the computed resting position
        /// ignores this parking offset.
        /// </summary>
        protected Vector3 postionPrevShow = new Vector3(0, 0, -10000);
        /// <summary>
        /// Slide distances in local units for side and vertical entry.
        /// </summary>
        float width = 720;
        float height = 1280;

        public void OnDestroy()
        {
            OnActivatedFromBack = null;
        }


        public virtual void Initialize(params object[] param)
        {
            originPos = transform.localPosition;

            GetRefObject();
            SetActiveStatus();

            if (GetComponent<UIPanel>() != null)
            {
                depth = GetComponent<UIPanel>().depth;
                // Depth -1 keeps the parked panel behind others until Show puts the saved depth
                // back.
                GetComponent<UIPanel>().depth = -1;
                originLayer = GetComponent<UIPanel>().sortingLayerName;
            }
            transform.localPosition += postionPrevShow;
            gameObject.SetActive(true);
        }

        protected virtual Vector3 GetInitPosition()
        {
            return Vector3.zero;
        }

        protected virtual void GetRefObject()
        {
        }

        protected virtual void SetActiveStatus()
        {
        }

        protected void Show(System.Action action = null, System.Collections.Hashtable ht = null, bool isBackBtn = false)
        {
            this.isBackBtn = isBackBtn;

            if (GetComponent<UIPanel>() != null)
            {
                GetComponent<UIPanel>().depth = depth;
            }
            SceneManager.instance.SetBackButtonDisable();
            RefreshSortingLayer();

            direction = Direction.TOP;

            float duration = 0.5f;

            // When given, ht must hold "direction" as a boxed Direction and "duration" as a boxed
            // float, or the unboxing casts throw. Without it the panel drops in from the top over
            // 0.5 s.
            if (ht != null)
            {
                direction = (Direction)ht["direction"];
                duration = (float)ht["duration"];
            }

            Vector3 init = GetInitPosition();
            // Example: a panel initialized at local (0,0) is parked at (0,0,-10000), so with a
            // zero init offset originX and originY are 0 and TOP starts the slide at y 1280.
            float originX = transform.localPosition.x - postionPrevShow.x + init.x;
            float originY = transform.localPosition.y - postionPrevShow.y + init.y;

            float fromX = originX;
            float fromY = originY;
            switch (direction)
            {
                // NONE makes start and end equal, so the tween moves nothing and only runs out its
                // duration.
                case Direction.NONE:
                    fromY = originY;
                    break;
                case Direction.TOP:
                    fromY = originY + height;
                    break;
                case Direction.BOTTOM:
                    fromY = originY - height;
                    break;
                case Direction.LEFT:
                    fromX = originX - width;
                    break;
                case Direction.RIGHT:
                    fromX = originX + width;
                    break;
            }
            
            StartCoroutine(StartToShow(fromX, fromY, originX, originY, duration, action));
        }

        IEnumerator StartToShow(float fromX, float fromY, float x, float y, float duration, System.Action action)
        {
            yield return null;
            yield return null;

            // z becomes 10000, the negated parking z, while the tween's from and to carry z 0.
            transform.localPosition = new Vector3(fromX, fromY, -postionPrevShow.z);

            tween = GetComponent<TweenPosition>();

            if (tween == null)
            {
                tween = gameObject.AddComponent<TweenPosition>();
            }

            tween.from = new Vector3(fromX, fromY, 0);
            tween.to = new Vector3(x, y, 0);

            // A nonzero duration starts after 0.3 s; with zero, the component keeps whatever delay
            // it already had.
            if (duration != 0)
            {
                tween.delay = 0.3f;
            }

            tween.duration = duration;
            // The curve reaches 1.1 at 80% of the time and settles at 1, so the panel overshoots
            // its resting place by a tenth of the distance and comes back.
            tween.animationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 0.4f), new Keyframe(0.8f, 1.1f, 0, 0), new Keyframe(1f, 1f, 0.1f, 0));
            // Set replaces earlier finish handlers. This one clears itself, clears SceneManager's
            // animation flag, runs the action, and re-enables the back button unless Show was
            // called with isBackBtn.
            EventDelegate.Set(tween.onFinished, delegate ()
            {
                tween.onFinished.Clear();
                SceneManager.instance.onPlayAnim = false;
                if (action != null)
                {
                    action();
                }
                if (isBackBtn == false)
                {
                    SceneManager.instance.SetBackButtonEnable();
                }
            });
            tween.PlayForward();
        }

        public virtual void Release(System.Action action)
        {
            Hide(action);
        }

        /// <summary>
        /// Without a TweenPosition the panel slides 1920 units up in 0.2 s and is destroyed. With
        /// one, as Show leaves it, the tween plays back toward its from point.
        /// </summary>
        protected void Hide(System.Action action = null, System.Collections.Hashtable ht = null)
        {
            if (GetComponent<TweenPosition>() == null)
            {
                tween = gameObject.AddComponent<TweenPosition>();
                tween.from = transform.localPosition;
                tween.to = (tween.from + new Vector3(0, 1920, 0));
                tween.duration = 0.2f;
                EventDelegate.Set(tween.onFinished, delegate ()
                {
                    tween.onFinished.Clear();
                    NGUITools.Destroy(gameObject);
                    if (action != null)
                    {
                        action();
                    }

                });
                tween.PlayForward();
            }
            else
            {
                tween.duration = 0.2f;
                tween.delay = 0;

                EventDelegate.Set(tween.onFinished, delegate ()
                {
                    tween.onFinished.Clear();
                    if (action != null)
                    {
                        // Outside the Intro scene the panel is destroyed. In Intro it gets back
                        // its original position and sorting layer and is deactivated for reuse.
                        // None of this runs when action is null.
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Intro")
                            NGUITools.Destroy(gameObject);
                        else
                        {
                            transform.localPosition = originPos;
                            GetComponent<UIPanel>().sortingLayerName = originLayer;
                            gameObject.SetActive(false);
                        }
                        action();
                    }
                });
                tween.PlayReverse();

            }
            // These callbacks fire as soon as Hide is called, not when the slide ends.
            if (OnActivatedFromBack != null)
            {
                OnActivatedFromBack();
            }
            if (OnActivatedFromBack2 != null)
            {
                OnActivatedFromBack2(param);
            }
        }

        public void Reset()
        {
            // Restores the depth saved by Initialize and needs a UIPanel on the object.
            GetComponent<UIPanel>().depth = depth;
            gameObject.SetActive(false);
        }

        void RefreshSortingLayer()
        {
            int sortingLayerNumber = SceneManager.instance.GetNextSortingLayerNumber();
            ZenleTiaUtils.AddSortingLayerNumber(gameObject, sortingLayerNumber);
        }
    }
}
