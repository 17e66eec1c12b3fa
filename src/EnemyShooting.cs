/*
 * Aims an enemy turret at the player and deals timed damage along a raycast from the fire point.
 * ShootAR is the per-frame entry point: Rotate turns the yaw and pitch pivots, then the ray leads
 * either to Shoot or to PlayAnimation(false). Shoot counts down tempTimer and applies damage from
 * the shared EnemyWeapons settings. Each shot also plays muzzle particles and a sound and sets the
 * "Firing" animator flag.
 */
using System;
using UnityEngine;

public class EnemyShooting : MonoBehaviour {
    public EnemyWeapons weapons;
    [SerializeField] protected GameObject flippedRotor;
    [SerializeField] protected GameObject XRotator;
    [SerializeField] protected GameObject YRotator;
    [SerializeField] protected Transform Firepoint;
    [SerializeField] protected LayerMask mask;

    protected const string PlayerTag = "Player";
    protected float tempTimer;
    [SerializeField] protected bool flipped;

    /// <summary>
    /// Shoot's countdown only advances during these calls. If the ray hits nothing within Range,
    /// neither branch runs and the animation flag is left as it was.
    /// </summary>
    public virtual void ShootAR(Transform player) {
        Rotate(player);

        if (Physics.Raycast(Firepoint.transform.position, Firepoint.transform.forward, out RaycastHit hit, weapons.Range, mask)) {
            if (hit.collider.tag == PlayerTag) {
                Shoot(hit); 
            }
            else if (hit.collider.tag != PlayerTag) {
                PlayAnimation(false);
            }
        }
    }

    protected void Rotate(Transform player) {
        // This swap happens once: flipped is cleared after XRotator is replaced by flippedRotor,
        // so later frames aim the flipped pivot directly.
        if (flipped) {
            if (flippedRotor != null) {
                XRotator.SetActive(false);
                flippedRotor.SetActive(true);
                XRotator = flippedRotor;
                flipped = false;
            } else {
                Debug.LogError("Flipped checked but no flipped rotor was added on " + gameObject.name);
            }
        }

        // The target keeps XRotator's own height, so LookAt only turns it about the vertical axis.
        // YRotator then aims straight at the player, which adds the pitch.
        Vector3 XTargetPos = new Vector3(player.position.x, XRotator.transform.position.y, player.position.z);
        XRotator.transform.LookAt(XTargetPos);

        YRotator.transform.LookAt(player.position);
    }

    protected void Shoot(RaycastHit _hit) {
        tempTimer -= Time.deltaTime;

        // tempTimer starts at 0, so the first call fires at once. With FireRate 0.1 at 60 fps
        // (deltaTime about 0.0167) it drops below zero again after about 6 frames.
        if (tempTimer < 0f) {
            _hit.transform.GetComponent<Player>().TakeDamage(weapons.Damage);
            PlayAnimation(true);
            UseMuzzleFlash();
            tempTimer = weapons.FireRate;
        }
    }

    protected void UseMuzzleFlash() {
        Firepoint.GetChild(0).GetComponent<ParticleSystem>().Play();
        GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
    }

    public void PlayAnimation(bool value) {
        // The animator is found by the child name "RotatePipes" beside the fire point. Turrets
        // without that child skip the animation silently.
        if (Firepoint.parent.Find("RotatePipes") != null) {
            Firepoint.parent.Find("RotatePipes").GetComponent<Animator>().SetBool("Firing", value);
        }
    }
}
