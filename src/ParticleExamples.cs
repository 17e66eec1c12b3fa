/*
 * Serializable inspector data for one showcased particle effect: its text, whether it is a weapon
 * effect, the prefab and its placement.
 */
using System;
using UnityEngine;

[Serializable]
public class ParticleExamples
{
    #region Public Fields

    public String title;
    [TextArea]
    public String description;
    public Boolean isWeaponEffect;
    public GameObject particleSystemGO;
    public Vector3 particlePosition;
    public Vector3 particleRotation;

    #endregion
}
