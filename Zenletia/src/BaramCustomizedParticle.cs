using System.Collections;
using UnityEngine;

/// <summary>
/// A burst of the particle systems under this object, played on demand.
/// </summary>
public class BaramCustomizedParticle : MonoBehaviour
{
    /// <summary>
    /// Shows this object and plays its particle systems count times, interval seconds apart (the
    /// first at once).
    /// </summary>
    public void Fire(int count, float interval)
    {
        gameObject.SetActive(true);
        StartCoroutine(PlayBursts(count, interval));
    }

    private IEnumerator PlayBursts(int count, float interval)
    {
        ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < count; i++)
        {
            if (i > 0)
            {
                yield return new WaitForSeconds(interval);
            }
            for (int j = 0; j < particleSystems.Length; j++)
            {
                particleSystems[j].gameObject.SetActive(true);
                particleSystems[j].Play();
            }
        }
    }
}
