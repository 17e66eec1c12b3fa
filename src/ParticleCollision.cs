/*
 * Puts out fires that this object's particles touch. Unity calls OnParticleCollision once per
 * collided object, its collision events are copied into a reused list, and each hit collider
 * carrying an ExtinguishableFire is extinguished.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Simple class that extinguishes fires on collide
/// </summary>
public class ParticleCollision : MonoBehaviour
{
    #region Private Fields

    private ParticleSystem m_ParticleSystem;
    /// <summary>
    /// Reused on every collision so that no new list is allocated per call.
    /// </summary>
    private List<ParticleCollisionEvent> m_CollisionEvents = new List<ParticleCollisionEvent>();

    #endregion
    #region Main Methods

    private void Start()
    {
        m_ParticleSystem = GetComponent<ParticleSystem>();
    }

    private void OnParticleCollision (GameObject other)
    {
        int numCollisionEvents = ParticlePhysicsExtensions.GetCollisionEvents(m_ParticleSystem, other, m_CollisionEvents);

        for (int i = 0; i < numCollisionEvents; i++)
        {
            ExtinguishableFire extinguishableFire = m_CollisionEvents[i].colliderComponent.GetComponent<ExtinguishableFire>();
            if (extinguishableFire != null)
            {
                extinguishableFire.Extinguish();
            }
        }
    }

    #endregion
}
