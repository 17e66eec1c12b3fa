/*
 * Holds the four muzzle-flash particle systems that PlayerShooting plays on each shot, and the
 * impact prefab it spawns where shots land.
 */
using UnityEngine;

//This script contains all the weapon graphics attributes
//Note, this will be used for multiple weapon types.
public class WeaponGraphics : MonoBehaviour {

	public ParticleSystem muzzleFlashTR;
	public ParticleSystem muzzleFlashBR;
	public ParticleSystem muzzleFlashTL;
	public ParticleSystem muzzleFlashBL;
	public GameObject hitEffectPrefab;
}
