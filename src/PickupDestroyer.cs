/*
 * Keeps a pickup's parent in step with platforms and returns it to its start pose when it touches
 * a "Water" or "CubeTerminator" trigger. Start records the pose and first parent; platform
 * triggers set onPlatform and reparent it, and Update restores the first parent whenever it is off
 * a platform with no parent or a "Holder" parent.
 */
using UnityEngine;

public class PickupDestroyer : MonoBehaviour
{
    private Vector3 originPosition;
    private Quaternion originRotation;
    public Transform parent;

    private bool onPlatform;

    void Start()
    {
        parent = transform.parent;
        originPosition = transform.position;
        originRotation = transform.rotation;
    }

    void Update()
    {
        if(!onPlatform)
        {
            if(transform.parent == null || transform.parent.gameObject.name == "Holder")
            {
                transform.parent = parent;
                transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Water")
            ResetToOrigin();

        if(other.tag == "CubeTerminator")
            ResetToOrigin();
    }

    void OnTriggerStay(Collider other)
    {
        if(other.tag == "Platform")
        {
            onPlatform = true;
            // Reparents only when unparented or when the parent has no grandparent; the platform's
            // first child becomes the new parent.
            if(transform.parent == null || transform.parent.parent.parent == null)
            {
                transform.parent = other.transform.GetChild(0);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.tag == "Platform")
        {
            onPlatform = false;
            if(transform.parent.gameObject.name == "Holder")
            {
                transform.parent = parent;
            }

        }
    }

    void ResetToOrigin()
    {
        // Any other parent is treated as three levels under a Psychokinesis owner, which must
        // release the pickup before its pose and velocity are reset.
        if(transform.parent != parent && transform.parent.name != "Holder")
        {
            transform.parent.parent.parent.GetComponent<Psychokinesis>().DisconnectPickup();
        }

        transform.position = originPosition;
        transform.rotation = originRotation;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
    }
}
