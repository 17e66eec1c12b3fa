/*
 * Reloads the scene on each frame in which the "ResetObject" cross-platform button is pressed.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.SceneManagement;

/* This ForcedReset script restarts the Scene when the player hits the "ResetObject" mapped button
 * this script should be attached to a GUITexture object and mark this as required.
*/


[RequireComponent(typeof(GUITexture))]
public class ForcedReset : MonoBehaviour {

    //Restart the current Scene as soon as the player hits the assigned key for forced restart (found as an input setting)
	void Update () {
        if (CrossPlatformInputManager.GetButtonDown("ResetObject"))
        {
           // Loads, by name, the first scene in the list of loaded scenes, which is not
           // necessarily the first scene in the build.
           SceneManager.LoadScene(SceneManager.GetSceneAt(0).name);
        }
	}
}
