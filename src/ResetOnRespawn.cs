/*
 * Records this object's pose at Start and puts it back there on every frame that the player's
 * isDead is true, so moved props return when the player dies.
 */
using UnityEngine;
//place on a component thats needs to reset after player death respawn
public class ResetOnRespawn : MonoBehaviour
{
    // Get a reference to the original position and to the player to check to see if the player is dead.
    private GameObject player;
    private Vector3 originPosition;
    private Quaternion originRotation;

    void Start()
    {
        originPosition = this.transform.position;
        originRotation = this.transform.rotation;
    }
    // Setting the object back to original position whenever the player dies so they can try again.
    void Update()
    {
        // The player is fetched lazily from GameManager because it may not exist yet when this
        // object starts.
        if (player == null && GameManager.instance.playerInstance != null)
        {
            player = GameManager.instance.playerInstance;
        }

        if (player != null && player.GetComponent<Player>().isDead == true)
        {
            this.transform.position = originPosition;
            this.transform.rotation = originRotation;
        }
    }
}
