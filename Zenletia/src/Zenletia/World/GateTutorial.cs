/*
 * Runs a step-by-step gate tutorial: a guide character slides in, localized lines appear in a
 * speech box, and the gate layer finally plays an unlock sequence. Start caches the texts and
 * scene objects and runs step 0. Each later NextStep call runs the case for the current stepIndex
 * and then advances it, so one call performs one step. Steps 0–8 each show the text with the same
 * index. Step 8 points the gate layer's next button at NextStep, whose next call runs step 9 and
 * moves to the next world.
 */
using I2.Loc;
using System.Collections;
using Zenletia.Common;
using UnityEngine;

namespace Zenletia.World
{
    public class GateTutorial : MonoBehaviour
    {
        public GameObject master;
        public GameObject desc;
        public UILabel text;
        public GameObject touch;
        public GameObject dim;
        public GameObject step;
        public GameObject body;
        public GameObject requestBtn;
        public GameObject openBtn;
        public GateLayer gateLayer;
        /// <summary>
        /// Guide tween endpoints: step 0 slides from entry 0 to entry 1, step 3 moves from 1 to 2,
        /// step 7 plays that tween backward to 1, and step 8 slides from 1 back to 0.
        /// </summary>
        private Vector3[] masterPosition = new Vector3[]
        {
        new Vector3(-600, -100, 0),
        new Vector3(-100, -100, 0),
        new Vector3(-250, 300, 0),
        };
        /// <summary>
        /// Speech box positions: entry 0 is used while the guide stands at masterPosition[1], entry
        /// 1 while it stands at masterPosition[2].
        /// </summary>
        private Vector3[] descPosition = new Vector3[]
        {
        new Vector3(0, 150, 0),
        new Vector3(80, 370, 0),      
        };
        /// <summary>
        /// Parallel arrays that step 8 reads at indices 0 to 2: check[i] pops in, and when its
        /// scale tween ends close[i] is hidden and open[i] is shown.
        /// </summary>
        public GameObject[] check;
        public GameObject[] close;
        public GameObject[] open;
        private int stepIndex = 0;

        private string[] tutorialText;

        void Start()
        {
            // Nine texts, one per step 0 to 8; step 9 shows no text, so no tenth entry is read.
            tutorialText = new string[]
            {
                ScriptLocalization.Get("Text.Tutorial.Gate.1"),
                ScriptLocalization.Get("Text.Tutorial.Gate.2"),
                ScriptLocalization.Get("Text.Tutorial.Gate.3"),
                ScriptLocalization.Get("Text.Tutorial.Gate.4"),
                ScriptLocalization.Get("Text.Tutorial.Gate.5"),
                ScriptLocalization.Get("Text.Tutorial.Gate.6"),
                ScriptLocalization.Get("Text.Tutorial.Gate.7"),
                ScriptLocalization.Get("Text.Tutorial.Gate.8"),
                ScriptLocalization.Get("Text.Tutorial.Gate.9"),
            };

            // These lookups overwrite whatever dim and gateLayer held from the inspector, so the
            // scene needs these exact hierarchy paths; a missing one makes Find return null and
            // the member access throw.
            dim = GameObject.Find("UI Root/Dim").gameObject;

            gateLayer = GameObject.Find("UI Root/Layers/GateOpenLayer").GetComponent<GateLayer>();

            StartCoroutine(NextStep());
        }

        IEnumerator NextStep()
        {
            switch (stepIndex)
            {
                case 0:
                    SceneManager.instance.DisableTouchScreen();

                    yield return new WaitForSeconds(2f);

                    SceneManager.instance.EnableTouchScreen();

                    // The dim panel is raised to depth 76 here and set back to 74 in step 8 after
                    // the gate shake.
                    dim.GetComponent<UIPanel>().depth = 76;

                    yield return new WaitForSeconds(1.0f);

                    master.SetActive(true);
                    master.GetComponent<TweenPosition>().from = masterPosition[0];
                    master.GetComponent<TweenPosition>().to = masterPosition[1];

                    master.GetComponent<TweenPosition>().PlayForward();

                    yield return new WaitForSeconds(1.0f);
                    desc.SetActive(true);
                    text.text = tutorialText[stepIndex];
                    desc.transform.localPosition = descPosition[0];
                    touch.SetActive(true);
                    break;
                case 1:
                    text.text = tutorialText[stepIndex];
                    break;
                case 2:
                    text.text = tutorialText[stepIndex];
                    break;
                case 3:
                    desc.SetActive(false);
                    touch.SetActive(false);
                    // Step overlays are children of step named by step number; this shows child
                    // "3", and steps 6 and 7 hide "3" and "6" in turn.
                    step.transform.FindChild(stepIndex.ToString()).gameObject.SetActive(true);
                    // Resetting before swapping endpoints puts the tween back at its start, so
                    // PlayForward runs the whole path from position 1 to position 2 together with
                    // the scale tween.
                    master.GetComponent<TweenPosition>().ResetToBeginning();
                    master.GetComponent<TweenPosition>().from = masterPosition[1];
                    master.GetComponent<TweenPosition>().to = masterPosition[2];

                    master.GetComponent<TweenPosition>().PlayForward();
                    master.GetComponent<TweenScale>().PlayForward();

                    yield return new WaitForSeconds(1f);

                    desc.SetActive(true);
                    text.text = tutorialText[stepIndex];
                    desc.transform.localPosition = descPosition[1];
                    touch.SetActive(true);
                    break;
                case 4:
                    text.text = tutorialText[stepIndex];
                    break;
                case 5:
                    text.text = tutorialText[stepIndex];
                    break;
                case 6:
                    step.transform.FindChild("3").gameObject.SetActive(false);
                    step.transform.FindChild(stepIndex.ToString()).gameObject.SetActive(true);
                    text.text = tutorialText[stepIndex];
                    break;
                case 7:
                    desc.SetActive(false);
                    touch.SetActive(false);
                    step.transform.FindChild("6").gameObject.SetActive(false);
                    // Reversing both tweens returns the guide to masterPosition[1] at its original
                    // scale, which is why desc goes back to descPosition[0].
                    master.GetComponent<TweenPosition>().PlayReverse();
                    master.GetComponent<TweenScale>().PlayReverse();

                    yield return new WaitForSeconds(1f);

                    desc.SetActive(true);
                    text.text = tutorialText[stepIndex];
                    desc.transform.localPosition = descPosition[0];
                    touch.SetActive(true);
                    break;
                case 8:
                    touch.SetActive(false);
                    master.GetComponent<UISprite>().spriteName = "gate_ch_02";
                    text.text = tutorialText[stepIndex];

                    yield return new WaitForSeconds(1f);
                    desc.SetActive(false);

                    // Shakes the gate layer with a 0.02 s ping-pong between x = -15 and x = 15 for
                    // one second. The tween is then destroyed and the layer put back at the
                    // origin, because the tween stops wherever it happens to be.
                    var tp = gateLayer.gameObject.AddComponent<TweenPosition>();
                    tp.from = new Vector3(-15f, 0f, 0f);
                    tp.to = new Vector3(15f, 0f, 0f);
                    tp.duration = 0.02f;
                    tp.style = UITweener.Style.PingPong;
                    tp.PlayForward();

                    yield return new WaitForSeconds(1f);

                    Destroy(tp);
                    gateLayer.transform.localPosition = Vector3.zero;
                    step.transform.FindChild(stepIndex.ToString()).gameObject.SetActive(true);
                    dim.GetComponent<UIPanel>().depth = 74;

                    // Slides the guide from position 1 back to its entry position 0.
                    master.GetComponent<TweenPosition>().from = masterPosition[1];
                    master.GetComponent<TweenPosition>().to = masterPosition[0];

                    master.GetComponent<TweenPosition>().PlayForward();

                    yield return new WaitForSeconds(0.5f);

                    // The three checks appear 0.5 s apart with a success sound before the second,
                    // before the third and after the third. EventDelegate.Set replaces earlier
                    // onFinished handlers, so each check's callback swaps only its own close/open
                    // pair.
                    check[0].SetActive(true);
                    check[0].GetComponent<TweenScale>().PlayForward();

                    EventDelegate.Set(check[0].GetComponent<TweenScale>().onFinished,
                        delegate
                        {
                            close[0].SetActive(false);
                            open[0].SetActive(true);
                            open[0].GetComponent<TweenScale>().PlayForward();
                        }
                    );

                    yield return new WaitForSeconds(0.5f);
                    SoundManager.instance.PlaySound("se_result_success_star1", false);

                    check[1].SetActive(true);
                    check[1].GetComponent<TweenScale>().PlayForward();

                    EventDelegate.Set(check[1].GetComponent<TweenScale>().onFinished,
                        delegate
                        {
                            close[1].SetActive(false);
                            open[1].SetActive(true);
                            open[1].GetComponent<TweenScale>().PlayForward();
                        }
                    );

                    yield return new WaitForSeconds(0.5f);

                    SoundManager.instance.PlaySound("se_result_success_star2", false);

                    check[2].SetActive(true);
                    check[2].GetComponent<TweenScale>().PlayForward();

                    EventDelegate.Set(check[2].GetComponent<TweenScale>().onFinished,
                        delegate
                        {
                            close[2].SetActive(false);
                            open[2].SetActive(true);
                            open[2].GetComponent<TweenScale>().PlayForward();
                        }
                    );

                    yield return new WaitForSeconds(0.5f);

                    SoundManager.instance.PlaySound("se_result_success_star3", false);
                    gateLayer.ShowNextButton();
                    // The next button is retargeted to this object's NextStep so its press runs
                    // step 9, and the close button's message name is blanked.
                    gateLayer.nextWorldButton.GetComponent<UIButtonMessage>().target = gameObject;
                    gateLayer.nextWorldButton.GetComponent<UIButtonMessage>().functionName = "NextStep";
                    gateLayer.closeBtn.GetComponent<UIButtonMessage>().functionName = string.Empty;
                    break;
                case 9:
                    gateLayer.NextWorld();
                    break;
            }

            // stepIndex advances only after the case body, including all of its waits, has
            // finished.
            stepIndex++;

            yield return new WaitForSeconds(0.5f);
        }
    }
}
