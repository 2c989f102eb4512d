/*
 * Starts or stops the particle systems on the direct children of this object that are currently
 * active in the hierarchy. runParticles and stopParticles both route through switchParticles,
 * which skips inactive children, children without a ParticleSystem, and all deeper descendants.
 */
using UnityEngine;

public class QualityObjects : MonoBehaviour
{
    public void runParticles()
    {
        switchParticles(true);
    }

    public void stopParticles()
    {
        switchParticles(false);
    }

    private void switchParticles(bool activity)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform tr = transform.GetChild(i);
            if (tr.gameObject.activeInHierarchy)
            {
                ParticleSystem particles = tr.GetComponent<ParticleSystem>();
                if (particles != null)
                {
                    if (activity)
                    {
                        particles.Play();
                    }
                    else
                    {
                        particles.Stop();
                    }
                }
            }
        }
    }
}
