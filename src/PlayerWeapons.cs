using UnityEngine;

/*
 * This script is for weapons attributes such as hit damage, fire rate. It is held by the
 * playerShooting script
 * Note, there will be need to add multiple weapons stats to make weapon variation.
 */
//Place this in a class that inherits from monobehaviour
[System.Serializable]
public class PlayerWeapons {
	// This is the amount of damage the weapon will deal to enemies.
    [HeaderAttribute("Weapon Attributes:")]
    [Tooltip("This is the amount of damage that this weapon will cause.")]
    public int Damage = 10;

	// This is how far away the weapon will fire from.
    [Tooltip("The range of this weapon.")]
    public float Range = 100f;

	// This is the delay between shots in seconds.
    [Tooltip("This is how fast the guns will fire in seconds.")]
    [Range(0.01f, 0.2f)]
    public float FireRate = 0.09f;

	// General gun attributes

		// This is how fast the gun will heat up.
        [Tooltip("The speed at which the guns heat up.")]
        public float HeatUpSpeed = 0.2f;

		// This is how hot the guns currently are.
        [Tooltip("This is how hot the guns currently are.")]
        public float CurrentHeat = 0;
		
		// This is how fast the guns will cool down if they are not firing.
        [Tooltip("This is how long it will take the players guns to cool down.")]
        public float CoolDownSpeed = 0.2f;
}
