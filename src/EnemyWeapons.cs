/*
 * Serializable weapon stats read by enemy shooting: damage per shot, ray range and seconds between
 * shots.
 */
using System;
using UnityEngine;

[Serializable] 
public class EnemyWeapons 
{    
    [Header("Weapon Attributes:")]
    [Tooltip("This is the amount of damage that this weapon will cause.")]
    public float Damage = 0.15f;

    [Tooltip("The range of this weapon.")]
    public float Range = 100f;

    [Tooltip("Time taken between shots.")]
    public float FireRate = 0.1f;
}
