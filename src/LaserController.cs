/*
 * Cycles a child laser object on and off on timers. After an initial delay of timeUntilStart,
 * which is skipped when zero, the laser stays on for laserTimer seconds and then off for
 * timeBetweenLasers, repeating. All phases share tempTimer, and each phase reloads it with the
 * next duration when it expires.
 */
using UnityEngine;

public class LaserController : MonoBehaviour {
    [SerializeField] float timeUntilStart;
    [SerializeField] float laserTimer;
    [SerializeField] float timeBetweenLasers;

    GameObject laser;
    float tempTimer;
    bool laserActive;
    bool StartingUpPeriod = true;

    void Start() {
        // The laser must stay the second child.
        laser = transform.GetChild(1).gameObject;
        tempTimer = timeUntilStart;
    }

    void Update() {
        // All three steps run every frame, and the flags let only the current phase count down. A
        // phase that has just ended lets the next phase subtract the same frame's delta.
        StartUp();
        LaserActive();
        LaserCooldown();
    }

    void StartUp() {
        if (StartingUpPeriod) {
            if (timeUntilStart != 0) {
                tempTimer -= Time.deltaTime;
                if (tempTimer < 0) {
                    laserActive = true;
                    laser.SetActive(true);
                    tempTimer = laserTimer;
                    StartingUpPeriod = false;
                }
            } else {
                laserActive = true;
                laser.SetActive(true);
                tempTimer = laserTimer;
                StartingUpPeriod = false;
            }
        }
    }
    
    void LaserActive() {
        if (laserActive) {
            tempTimer -= Time.deltaTime;
            if (tempTimer < 0) {
                laserActive = false;
                laser.SetActive(false);
                tempTimer = timeBetweenLasers;
            }
        }
    }   

    void LaserCooldown() {
        if (!laserActive && !StartingUpPeriod) {
            tempTimer -= Time.deltaTime;
            if (tempTimer < 0) {
                laserActive = true;
                laser.SetActive(true);
                tempTimer = laserTimer;
            }
        }
    }
}
