/*
 * Once started becomes true, counts down a random lifetime between minDuration and maxDuration. It
 * then disables emission and destroys the object two seconds later, so the particles already
 * emitted can play out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleSystemDestroyer : MonoBehaviour
{
    [HideInInspector] public bool started;
    public float minDuration = 30f;
    public float maxDuration = 45f;
    [SerializeField] float stopTime;
    ParticleSystem.EmissionModule emission;

    void Start() {
        stopTime = Random.Range(minDuration, maxDuration);
        emission = GetComponent<ParticleSystem>().emission;
    }

    void Update() {
        if (started) {
            stopTime -= Time.deltaTime;
            if (stopTime < 0) {
                StartCoroutine(Extinguish());
            }
        }
    }

    IEnumerator Extinguish() {
        emission.enabled = false;
        yield return new WaitForSeconds(2);
        Destroy(this.gameObject);
    }
}
