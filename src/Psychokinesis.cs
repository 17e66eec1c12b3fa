/*
 * Lets the player carry objects on the Pickups layer. Update casts from the camera along the first
 * child's forward axis, 10 units in third person and 5 otherwise. It remembers the object hit and
 * its original parent, and toggles holding on Use, or on AltUse in simplified mode. FixedUpdate
 * keeps the held object under pickupPlaceholder with gravity off, and on release DisconnectPickup
 * restores gravity and the original parent.
 */
using UnityEngine;

public class Psychokinesis : MonoBehaviour
{
    public float distance = 5f;
    public float pickupSpeed = 3f;
    public Transform pickupPlaceholder;
    public Transform target;
    private Transform oldTarget;
    private Transform parentPickupsHolder;
    private Vector3 pickupHeldPosition;
    private int targetMask;
    private int distanceCheckerTargetMask;
    public bool targetPickedUp;
    private bool parentFound;
    [HideInInspector] public bool pickUpAvailable;

    private bool simplified;

    void Start()
    {
        // A bit mask with only the Pickups layer set, so the ray ignores everything else.
        targetMask = 1 << LayerMask.NameToLayer("Pickups");

        pickupHeldPosition = pickupPlaceholder.localPosition;

        simplified = GameManager.instance.simplified;
    }

    void Update()
    {
        if(GetComponent<PlayerController>().thirdPerson)
        {
            distance = 10;
        }
        else
        {
            distance = 5;
        }

        Vector3 testRayDirection = transform.GetChild(0).TransformDirection(Vector3.forward);
        RaycastHit hit;

        if(Physics.Raycast(GetComponent<PlayerShooting>().cam.transform.position, testRayDirection, out hit, distance, targetMask))
        {
            pickUpAvailable = true;

            // The target is frozen while something is held, so looking away does not swap what is
            // carried.
            if (targetPickedUp == false)
            {
                target = hit.transform;

                // Old push target's parent removal
                if(oldTarget != null)
                {
                    // The original parent is captured only when a different object is hit, while
                    // that object still sits under its own parent.
                    if(target != oldTarget)
                    {
                        parentFound = false;
                    }
                }

                // If a new target is found (following if statement)
                if (parentFound == false)
                {
                    oldTarget = target;
                    parentPickupsHolder = target.parent;

                    parentFound = true;
                }
            }
        }
		else
		{
			pickUpAvailable = false;
		}

        // A press picks up when nothing is held and a pickup is in reach. Any other press drops.
        if (simplified == false && Input.GetButtonDown("Use"))
        {
            if(targetPickedUp == false && pickUpAvailable == true)
            {
                targetPickedUp = true;
                return;
            }
            targetPickedUp = false;
        }
        else if (simplified == true && Input.GetButtonDown("AltUse"))
        {
            if (targetPickedUp == false && pickUpAvailable == true)
            {
                targetPickedUp = true;
                return;
            }
            targetPickedUp = false;
        }
    }

    private void FixedUpdate()
    {
        // Button on key so once it is pressed once it toggles true and will continue.
        // Target pickup code
        
        if (targetPickedUp)
        {
            target.GetComponent<Rigidbody>().useGravity = false;

            target.parent = pickupPlaceholder;
            // The held object is taken to be the placeholder's first child. It is pinned to the
            // placeholder's origin and rotation on every physics step.
            pickupPlaceholder.GetChild(0).localPosition = Vector3.zero;
            pickupPlaceholder.GetChild(0).rotation = pickupPlaceholder.rotation;
        }
        else if(targetPickedUp == false)
        {
            if (pickupPlaceholder.childCount == 1)
            {
                DisconnectPickup();
            }
        }
    }

    public void DisconnectPickup()
    {
        if (targetPickedUp)
        {
            targetPickedUp = false;
        }
        
       
        if(pickupPlaceholder.childCount == 1)
        {
            pickupPlaceholder.GetChild(0).GetComponent<Rigidbody>().useGravity = true;
            // Velocities are zeroed so the object falls from rest instead of keeping motion it had
            // while carried.
            pickupPlaceholder.GetChild(0).GetComponent<Rigidbody>().velocity = Vector3.zero;
            pickupPlaceholder.GetChild(0).GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

            // Returns it under the parent recorded when it was first targeted.
            pickupPlaceholder.GetChild(0).parent = parentPickupsHolder;
            target = null;
        }
    }
}
