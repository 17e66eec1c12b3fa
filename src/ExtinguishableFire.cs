/*
 * A fire that ParticleCollision puts out: Extinguish stops the fire's particle system.
 */
using UnityEngine;

public class ExtinguishableFire : MonoBehaviour
{
    private ParticleSystem m_FireParticleSystem;

    private void Start()
    {
        m_FireParticleSystem = GetComponent<ParticleSystem>();
    }

    public void Extinguish()
    {
        m_FireParticleSystem.Stop();
    }
}
