/*
 * Plays a one-shot heart effect: Awake caches the child particle systems and hides everything,
 * then the PlayEffect coroutine shows the center heart, and after 0.4 seconds swaps it for sound
 * and particle bursts before waiting 1.5 seconds more.
 */
using System.Collections;
using UnityEngine;
using Zenletia.Extensions;

public class StageReadyUseHeart : MonoBehaviour
{
    public BaramCustomizedParticle baramParticle;
    public GameObject centerHeartObject;
    private ParticleSystem[] particleSystems;
    
    private void Awake()
    {
        // Passing true includes inactive children, which matters because the object deactivates
        // itself on the next lines.
        particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        centerHeartObject.SetActive(false);
        this.gameObject.SetActive(false);
    }
    
    public IEnumerator PlayEffect()
    {
        this.gameObject.SetActive(true);
        centerHeartObject.SetActive(true);
        centerHeartObject.ResetPlayTweeners(true);
        yield return new WaitForSeconds(0.4f);
        SoundManager.instance.PlaySound("se_game_start", false);
        centerHeartObject.SetActive(false);
        baramParticle.Fire(1, 0.3f);
        for (int i = 0; i < particleSystems.Length; i++)
        {
            var ps = particleSystems[i];
            // Turning off looping makes each system play a single cycle per effect.
            ps.loop = false;
            ps.gameObject.SetActive(true);
            ps.Play();
        }
        yield return new WaitForSeconds(1.5f);
    }
    
    public void OnArriveHeart()
    {
    }
}
