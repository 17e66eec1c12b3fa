/*
 * An Enemy that explodes when shot down. Damage lowers currentHealth. Death plays the explosion
 * particle at child index 1 with a sound and counts a kill. After a 0.05-second delay, the statue
 * at child index 0 is destroyed and the listed behaviours and collider are turned off.
 */
using UnityEngine;

public class TargetDummy : Enemy
{
    float timer = 0.05f;
    ParticleSystem explosion;

    void Start()
    {
        currentHealth = maxHealth;

        explosion = transform.GetChild(1).GetComponent<ParticleSystem>();
        explosion.Stop();
    }

    private void Update()
    {
        if (isDead)
        {
            DestroyObject();
        }
    }


    public override void TakeDamage(float _amount)
    {
        // The guard makes later hits do nothing, so Die and the kill count run only once. With 30
        // health and the default weapon damage of 10, the third hit kills.
        if (isDead)
            return;

        currentHealth -= _amount;

        if (currentHealth <= 0)
        {
            Die();
        }
    }

    protected override void Die()
    {
        isDead = true;

        if (explosion != null)
        {
            GetComponent<AudioSource>().PlayOneShot(explosionAudio);

            explosion.Play();

            explosion.GetComponent<ParticleSystemDestroyer>().started = true;
        }

        DataManager.EnemiesKilled += 1;

        Debug.Log(transform.name + " has been killed.");
    }

    void DestroyObject()
    {
        timer -= Time.deltaTime;

        // Once timer is done destroy gameobject
        if (timer < 0)
        {
            // Destroy statue
            Destroy(transform.GetChild(0).gameObject);

            // Disable any components otherwise
            // Disable components that should be turned off on Death
            for (int i = 0; i < disableBehavioursOnDeath.Length; i++)
            {
                disableBehavioursOnDeath[i].enabled = false;
            }

            // Disable collider
            Collider _col = GetComponent<Collider>();
            if (_col != null)
                _col.enabled = false;

            // Runs once: the next child is the explosion, which removes itself after its time
            enabled = false;
        }

    }
}
