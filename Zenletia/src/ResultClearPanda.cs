/*
 * Steps a UISprite through four numbered frames at 25 frames per second. Enabling plays frames 01
 * to 04 forward, then replays every GameObject in tweeners and schedules SpreadParticle 0.1 s
 * later. OnCompleteAnimation hides particle and plays 04 back to 01. Update then turns round and
 * plays forward again, ending with the same tweener replay.
 */
using UnityEngine;
using Zenletia.Game;
using Zenletia.Extensions;
using Zenletia.Support;

/// <summary>
/// アニメじゃなくて演出用コンポーネント
/// </summary>
public class ResultClearPanda : MonoBehaviour
{
    private const int spriteLenth = 4;
    private float fps = 25.0f;
    private int index = 1;
    private bool playDirection = true;
    private float deltaTime = 0.0f;
    private bool isPlaying = false;
    public  UISprite body;
    public  GameObject particle;
    public  GameObject[] tweeners;

    void OnEnable()
    {
        PlayAnimation(true);
    }

    /// <summary>
    /// The starting sprite is set at once, so index begins one frame past it: forward shows 01 now,
    /// then 02, 03 and 04 on later ticks.
    /// </summary>
    private void PlayAnimation(bool forward)
    {
        playDirection = forward;

        if (forward)
        {
            index = 2;
            body.spriteName = "cl_pan_ani_01";
        }
        else
        {
            index = 3;
            body.spriteName = "cl_pan_ani_04";
        }

        deltaTime = 0;
        isPlaying = true;
    }

    void Update()
    {
        if (isPlaying)
        {
            deltaTime += Time.deltaTime;

            float interval = 1.0f / fps;

            // Subtracting interval keeps the leftover time, and at most one frame advances per
            // Update, so a long frame never skips a sprite.
            if (deltaTime > interval)
            {
                deltaTime -= interval;
                body.spriteName = string.Format("cl_pan_ani_{0:D2}", index);

                if (playDirection)
                {
                    if (++index > spriteLenth)
                    {
                        isPlaying = false;

                        foreach (var tweenerObj in tweeners)
                        {
                            tweenerObj.ResetPlayTweeners(true);
                        }

                        Invoke("SpreadParticle", 0.1f);
                    }
                }
                else
                {
                    // Reaching 00 does not stop playback: index is reset to 2 and the forward
                    // branch finishes the run.
                    if (--index < 1)
                    {
                        index = 2;
                        playDirection = true;
                    }
                }
            }
        }
    }

    private void SpreadParticle()
    {
    }

    public void OnCompleteAnimation()
    {
        particle.SetActive(false);
        PlayAnimation(false);
    }
}
