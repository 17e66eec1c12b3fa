/*
 * Handles jumping and ground hovering for a rigidbody player. Update reads input and sets a jump
 * flag. It skips this only when a Psychokinesis component holds a picked-up target that the player
 * is standing on. FixedUpdate applies the jump impulse and the extra fall speed. GroundCheck, run
 * from Jump, keeps the body floating at playerHeight above the ground with gravity off. The
 * simplified flag copied from GameManager selects which button jumps.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class JumpController : MonoBehaviour {
    [Header("Jumping: ")]
    [Tooltip("The height that the player can jump.")]
    [SerializeField] private float jumpHeight = 2f;

    [Tooltip("This is how fast the player will fall when pressing Q.")]
    [SerializeField, Range(0f, 1f)] private float playerFallSpeed = 0.5f;
    
    [Header("Spring settings: ")]
    [Tooltip("How far off the ground the player is when grounded.")]
    [SerializeField] private float playerHeight = 1.6f;
    bool simplified;

    [Tooltip("Tell whether the player is on the ground.")]
    public bool isGrounded;

    [Tooltip("Used to tell whether the player has clicked jump.")]
    bool jump;

    [Tooltip("This is what the player will consider ground.")]
    [SerializeField] private LayerMask environmentMask;

    void Start() {
        simplified = GameManager.instance.simplified;
    }

    private void Update() {
        if (GetComponent<Psychokinesis>().target == null) {
            Jump();
        } else {
            // If this downward ray hits nothing within 100 units, Jump and the ground check are
            // both skipped for that frame.
            if (Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, 100f)) {
                if (hit.transform != GetComponent<Psychokinesis>().target || !GetComponent<Psychokinesis>().targetPickedUp) {
                    Jump();
                }
            }
        }
    }

    private void FixedUpdate() {
        if (jump) {
            // The impulse is jumpHeight times 10, so the default of 2 gives 20 upward. The flag is
            // then cleared so each press applies the impulse once.
            GetComponent<Rigidbody>().AddForce(new Vector3(0, 1, 0) * jumpHeight * 10, ForceMode.Impulse);
            jump = false;
        }

        // While airborne and the jump button is not held, the body is pushed down at
        // playerFallSpeed times 10 per second. The default 0.5 gives 5 units per second, or 0.1
        // per step at a 0.02 second physics step.
        if (!simplified && !isGrounded && !Input.GetButton("Jump")) {
            GetComponent<Rigidbody>().MovePosition(GetComponent<Rigidbody>().position + Vector3.down * (playerFallSpeed * 10) * Time.fixedDeltaTime);
        }
        
        if (!isGrounded && !Input.GetButton("AltJump") && simplified) {
            GetComponent<Rigidbody>().MovePosition(GetComponent<Rigidbody>().position + Vector3.down * (playerFallSpeed * 10) * Time.fixedDeltaTime);
        }
    }

    void Jump() {
        GroundCheck();
        
        if (isGrounded && Input.GetButtonDown("Jump") && !simplified) {
            jump = true;
        } else if (isGrounded && Input.GetButtonDown("AltJump") && simplified) {
            jump = true;
        }
    }

    void GroundCheck() {
        // initialising raycast variables
        RaycastHit hit;
        Vector3 rayStart = transform.position;
        Vector3 rayDir = -Vector3.up;
        Vector3 hitPos = Vector3.zero;

        // if a ray cast down from the player within playerHeight hits the ground
        if (Physics.Raycast(rayStart, rayDir, out hit, playerHeight, environmentMask)) {
            // store the hit location
            isGrounded = true; // set grounded status
            hitPos = hit.point;
            // move the player towards the height of hitPos plus playerHeight
            transform.position = Vector3.Lerp(rayStart, new Vector3(hitPos.x, hitPos.y + playerHeight, hitPos.z), Time.deltaTime * 2f);
            GetComponent<Rigidbody>().useGravity = false;
        } else { // if we don't get a hit with the player
            isGrounded = false; // if the raycast hits nothing, unset grounded status
            GetComponent<Rigidbody>().useGravity = true;
            // Airborne drag is set to 4. Nothing here resets it once the player is grounded.
            GetComponent<Rigidbody>().drag = 4f;
        }
    }
}
