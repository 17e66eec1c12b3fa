/*
 * An Enemy variant of Player that regains health once a countdown has expired while it is below
 * maxHealth; on death it plays smoke, counts the kill and disables the listed behaviours.
 */
using UnityEngine;

public class Enemy : Player
{
    #region Effects

    ParticleSystem smoke;

    #endregion

    void Start()
    {
        currentHealth = maxHealth;

        // The smoke must be on the third child; Die skips it when no ParticleSystem is found.
        smoke = transform.GetChild(2).GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (currentHealth >= maxHealth)
        {
            return;
        }

        tempHealthReplenishmentTime -= Time.deltaTime;

        if (tempHealthReplenishmentTime < 0 && currentHealth <= maxHealth)
        {
            // Health rises by healthReplenishmentSpeed per second; the countdown is not restarted
            // here.
            currentHealth = Mathf.Min(currentHealth + Time.deltaTime * healthReplenishmentSpeed, maxHealth);
        }
    }

    protected override void Die()
    {
        isDead = true;

        if (smoke != null)
        {
            smoke.Play();
            smoke.GetComponent<ParticleSystemDestroyer>().started = true;
        }

        DataManager.EnemiesKilled++;

        Debug.Log(transform.name + " has been killed.");

        for (int i = 0; i < disableBehavioursOnDeath.Length; i++)
        {
            disableBehavioursOnDeath[i].enabled = false;
        }
    }
}
