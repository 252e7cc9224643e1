using UnityEngine;

namespace Zenletia.Support
{
    public class ShaderColor : MonoBehaviour
    {
        public float duration = 0.0f;

        private float time, factor;
        private float r, g, b, a;
        private Color from = Color.white;
        public Color to = Color.white;
        public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));

        private void Awake()
        {
            SetRefObject();
            // Converts duration to a per-second rate so time runs 0 to 1; e.g. duration 2 gives
            // factor 0.5. A zero or negative duration uses 1000, finishing in about a millisecond.
            factor = Mathf.Abs(duration > 0 ? 1.0f / duration : 1000.0f);
        }

        private void Update()
        {
            time += Time.deltaTime * factor;
            // The frame that carries time past 1 writes once more with time held at 1, so the
            // tint ends at the target alpha; later frames write nothing.
            if (time - Time.deltaTime * factor <= 1.0f)
            {
                r = from.r;
                g = from.g;
                b = from.b;
                // Only alpha eases toward the target; the target's RGB is ignored.
                a = Mathf.Lerp(from.a, to.a, animationCurve.Evaluate(Mathf.Clamp01(time)));

                GetComponent<Renderer>().material.SetColor("_TintColor", new Color(r, g, b, a));
            }
        }

        private void SetRefObject()
        {
            from = GetComponent<Renderer>().material.GetColor("_TintColor");
        }
    }
}
