/*
 * Moves the player each frame from joystick input, along its own right and forward axes, at
 * moveSpeed.
 */
using UnityEngine;

//THE PLAYER CONTROLLER SCRIPT IS ATTACHED TO THE PLAYER 

public class PlayerExample : MonoBehaviour {

	public float moveSpeed;
	/// <summary>
	/// Must be assigned, because Update reads it every frame; since the direction is normalized,
	/// any nonzero tilt moves at full moveSpeed.
	/// </summary>
	public Joystick joystick;

    // Update is called once per frame
    void Update () 
	{ 
		// calculate the new direction vector of the character from its own right and forward vectors and the joystick input.
		Vector3 direction = (transform.right * joystick.Horizontal + transform.forward * joystick.Vertical).normalized;

		// This moves the character along the direction vector by the set speed and deltaTime
		transform.Translate(direction  * moveSpeed * Time.deltaTime);

	}
}
