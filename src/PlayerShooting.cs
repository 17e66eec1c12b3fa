/*
 * Fires the player's gun each frame, either from fire input or, in simplified mode, automatically
 * while the camera ray rests on a living enemy. Heat lives in the shared PlayerWeapons object: it
 * rises while firing and cools otherwise, and a countdown timer paces the shots. Each shot casts
 * the ray again, damages an Enemy-tagged target, spawns an impact effect and plays muzzle flashes
 * and sound. Hit markers then fade in and back out. Nothing runs while DataManager.GamePaused is
 * set.
 */
using UnityEngine;

/// <summary>
/// Uses the data from the weapons class to controll weapon shooting, heat and visual feeback.
/// The weapons class stores the data, then we access the variables from that data on this script.
/// </summary>

//This script is attached to the player object.
public class PlayerShooting : MonoBehaviour {
	//Options for hit effect on crosshair
	public float hitTargetCrosshairSpeed = 0.1f;
	/// <summary>
	/// Shoot sets this when a live enemy takes damage. HitCrosshair clears it once the markers
	/// reach full opacity, which lets them fade out again.
	/// </summary>
	private bool hittingTarget;

	//data based on guns (damage, range)
	public PlayerWeapons weapons;

	//gun graphics like muzzle flashes, particle effets, gun sound, gun model transform
	//(will house the hit particle effect on shot)
	private WeaponGraphics weaponGraphics;

	//access camera raycasts perspective
	public Camera cam;

	//layers the shooting raycast can hit
	[SerializeField]
	private LayerMask mask;

	/// <summary>
	/// Countdown to the next allowed shot. It only ticks while firing, and because it starts at 0
	/// the first press fires on its first frame.
	/// </summary>
	float tempTimer;

	[HideInInspector]
    public bool shooting;

    /// <summary>
    /// Copied from GameManager once in Start, so changing the mode later has no effect on this
    /// component.
    /// </summary>
    private bool simplified;

	// The tag for enemy game object.
	const string EnemyTag = "Enemy";

    public AudioClip audioShoot;

    void Start () {
		weaponGraphics = GetComponent<WeaponGraphics>();
        simplified = GameManager.instance.simplified;
    }

	void Update () {
		if(DataManager.GamePaused){ return; }

        // Check to see if player is shooting at red lever to open or close blast door
        if (Input.GetKey(KeyCode.O) && Input.GetKey(KeyCode.PageUp))
        {
            // Cast ray forward from player
            RaycastHit hit;
            if(Physics.Raycast(cam.transform.position, cam.transform.forward, out hit, weapons.Range, mask))
            {
                // Only objects named door_2_left or door_2_right react. The Animator sits on their
                // parent, so either half opens the same door.
                if(hit.transform.name == "door_2_left" || hit.transform.name == "door_2_right")
                {
                    // Open blast doors when the red lever is shot
                    hit.transform.parent.GetComponent<Animator>().SetBool("Open", true);
                }
            }
        }

        if (simplified)
        {
            RaycastHit hit;

            if (Physics.Raycast(cam.transform.position, cam.transform.forward, out hit, weapons.Range, mask)
            && hit.collider.tag == EnemyTag)
            {
                // Dead enemies and ones carrying DarkEnemyShooting are not auto-fired at. If any
                // check fails, the else branch only restores look speed, so heat neither rises nor
                // cools here.
                if (hit.transform.GetComponent<Enemy>() != null && !hit.transform.GetComponent<Enemy>().isDead && weapons.CurrentHeat < 1
                    && hit.transform.GetComponent<DarkEnemyShooting>() == null)
                {
                    // Turning slows to 0.02 while auto-firing on a target. tempLookSensitivity
                    // holds the player's normal value and is put back when the ray leaves the
                    // target.
                    GetComponent<PlayerController>().lookSensitivity = 0.02f;

                    weapons.CurrentHeat += weapons.HeatUpSpeed * Time.deltaTime;

                    if (weapons.CurrentHeat <= 0.99f)
                    {
                        tempTimer -= Time.deltaTime;

                        if (tempTimer < 0f)
                        {
                            Shoot();
                            UseMuzzleFlash();

                            tempTimer = weapons.FireRate;
                        }

                    }
                }
                else
                {
                    GetComponent<PlayerController>().lookSensitivity = GetComponent<PlayerController>().tempLookSensitivity;
                }
            }
            else
            {
                GetComponent<PlayerController>().lookSensitivity = GetComponent<PlayerController>().tempLookSensitivity;
                weapons.CurrentHeat -= weapons.CoolDownSpeed * Time.deltaTime;
            }
        }
        else
        {
            //check for user input
            if ((Input.GetButton("Fire1") || Input.GetAxis("Fire1") > 0.5f) && !Input.GetKey(KeyCode.H) && weapons.CurrentHeat < 1)
            {
                // Heat rises only while firing. At the default HeatUpSpeed of 0.2 it climbs 0.2
                // per second, so from cold about 4.95 seconds of steady fire reach the 0.99
                // cutoff. At 1 the heat test fails and the else branch cools it, so heat hovers
                // near the cap until the trigger is released.
                weapons.CurrentHeat += weapons.HeatUpSpeed * Time.deltaTime;

                if (weapons.CurrentHeat <= 0.99f)
                {
                    tempTimer -= Time.deltaTime;

                    if (tempTimer < 0f)
                    {
                        Shoot();
                        UseMuzzleFlash();

                        // Resetting to FireRate gives about one shot per 0.09 seconds by default,
                        // plus up to one frame, because the timer must drop below zero first.
                        tempTimer = weapons.FireRate;
                    }

                }

            }
            else
            {
                weapons.CurrentHeat -= weapons.CoolDownSpeed * Time.deltaTime;
            }
        }
		// Keeps heat within 0 to 1 for the heat bar and for the CurrentHeat < 1 tests above.
		weapons.CurrentHeat = Mathf.Clamp(weapons.CurrentHeat, 0, 1);

		if(hittingTarget){
			HitCrosshair(hitTargetCrosshairSpeed, 1);
		} else {
			HitCrosshair(-hitTargetCrosshairSpeed, 0);
		}
	}

	void Shoot(){
        RaycastHit hit;
        bool hitSomething = Physics.Raycast(cam.transform.position, cam.transform.forward, out hit, weapons.Range, mask);
        if (hitSomething && hit.collider.tag == EnemyTag)
        {
            if (hit.transform.GetComponent<Enemy>() != null && !hit.transform.GetComponent<Enemy>().isDead)
            {
                hittingTarget = true;
                hit.transform.GetComponent<Enemy>().TakeDamage(weapons.Damage);
            }
        }
        // Impact effects spawn on any surface in the mask, whether or not it is an enemy.
        if (hitSomething)
        {
            UseHitEffect(hit.point, hit.normal);
        }
    }

	/// <summary>
	/// Moves every hit-marker alpha by speed per second toward targetPoint, using the last image as
	/// the gauge for all of them. At the default 0.1, a full fade takes 10 seconds. The != test
	/// stops adjusting once alpha has been snapped to exactly 0 or 1.
	/// </summary>
	void HitCrosshair (float speed, float targetPoint) {
		GameObject[] target = GetComponent<PlayerController>().playerUI.hitTarget;
		if(target[target.Length - 1].GetComponent<UnityEngine.UI.Image>().color.a != targetPoint){
			for(int i = 0; i < target.Length; i ++){
				Color colorRef = target[i].GetComponent<UnityEngine.UI.Image>().color;
				colorRef.a += speed * Time.deltaTime;
				target[i].GetComponent<UnityEngine.UI.Image>().color = colorRef;
			}
		}
		if(target[target.Length - 1].GetComponent<UnityEngine.UI.Image>().color.a >= 1){
			for(int i = 0; i < target.Length; i ++){
				Color colorRef = target[i].GetComponent<UnityEngine.UI.Image>().color;
				colorRef.a = 1;
				target[i].GetComponent<UnityEngine.UI.Image>().color = colorRef;
				hittingTarget = false;
			}
			return;
		}
		if(target[target.Length - 1].GetComponent<UnityEngine.UI.Image>().color.a <= 0){
			for(int i = 0; i < target.Length; i ++){
				Color colorRef = target[i].GetComponent<UnityEngine.UI.Image>().color;
				colorRef.a = 0;
				target[i].GetComponent<UnityEngine.UI.Image>().color = colorRef;
			}
		}
	}

	void UseMuzzleFlash(){
		weaponGraphics.muzzleFlashTR.Play();
		weaponGraphics.muzzleFlashTL.Play();
		weaponGraphics.muzzleFlashBR.Play();
		weaponGraphics.muzzleFlashBL.Play();
        GetComponent<AudioSource>().PlayOneShot(audioShoot);
	}

	void UseHitEffect(Vector3 pos, Vector3 norm){
		// The effect faces along the surface normal and is destroyed after 2 seconds.
		GameObject hitEffectObject = Instantiate(weaponGraphics.hitEffectPrefab, pos, Quaternion.LookRotation(norm));
		Destroy(hitEffectObject, 2f);
	}

	// Return the current heat amount
	public float CheckHeatAmount()
	{
		// PlayerUI reads this every frame to scale the heat bar.
		return weapons.CurrentHeat;
	}
}
