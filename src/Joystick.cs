/*
 * On-screen touch joysticks. The base Joystick holds the stick state as inputVector, and the
 * subclasses override the press, drag and release handlers that the EventSystem calls. A drag maps
 * the finger's offset from the centre to a vector no longer than 1 and moves the handle to match.
 * FixedJoystick reads its centre once, while FloatingJoystick recentres on every press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CanvasGroup))]
public class Joystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    [Header("Options")]
    [Range(0, 2)]
    public float handleLimit = 1;

    /// <summary>
    /// Both subclasses keep its length between 0 and 1, and set it to zero on release.
    /// </summary>
    [HideInInspector]
    public Vector2 inputVector = Vector2.zero;

    // Components =
    [Header("Components")]
    public RectTransform background;
    public RectTransform handle;

    float xMov = 0;

    //Now I only need two getter property for my Horizontal and Vertical value.
    public float Horizontal { get { return inputVector.x; } }
    public float Vertical { get { return inputVector.y; } }

    //this methods return nothing because I will override it on derived classes.
    public virtual void OnDrag(PointerEventData eventData) { }
    /// <summary>
    /// These handlers, like OnDrag, are empty here, so a plain Joystick ignores the pointer and
    /// keeps reporting zero.
    /// </summary>
    public virtual void OnPointerDown(PointerEventData eventData) { }
    public virtual void OnPointerUp(PointerEventData eventData) { }
}


// ---- Fixed Joystick Left ----
//This is our Fixed joystick class.
//I will inherit from my Joystick class which will inherit from MonoBehaviour.
public class FixedJoystick : Joystick
{
    // This joystick is fixed because it don't move and always stay at the same position (won't react to touchscreen movements and touch position)
    //The joystick position on screen (I will find this using RectTransformUtility which will bring me the joystick position according to the screen.
    [Header("Fixed Joystick")]
    Vector2 joystickPosition = Vector2.zero;
    // Camera type is new Camera
    Camera cam = new Camera();

    /// <summary>
    /// The screen centre is read only here, so if the background moves later, drags are still
    /// measured from the old point.
    /// </summary>
    void Start()
    {
        //Find the joystick position using background Transform position.
        //I will use cam as null on this example because I will grab my screen position.
        joystickPosition = RectTransformUtility.WorldToScreenPoint(cam, background.position);
    }

    //I will override my OnDrag method which come from Joystick class
    public override void OnDrag(PointerEventData eventData)
    {
        //I will take position vector of the used finger and remove the joystick position on screen.
        Vector2 dir = eventData.position - joystickPosition;

        //If the joystick position magnitude is >1, inputVector will return its normalized vector,
        inputVector = (dir.magnitude > background.sizeDelta.x / 2f) ? dir.normalized : dir / (background.sizeDelta.x / 2f);

        // Set the Handle position to the new inputVector * (joystick imput movement / 2) * handle limit
        handle.anchoredPosition = (inputVector * background.sizeDelta.x / 2f) * handleLimit;
    }

    /// <summary>
    /// Treating a press as a drag makes the stick respond on the first touch, before the finger
    /// moves.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        //Simulate the Drag in case the player isn't force drag the joystick when the player press the screen.
        OnDrag(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        //If player let go off the joystick, the input vector will be set to zero (the joystick will be in the middle).
        inputVector = Vector2.zero;
        //And the handle anchored position will use Vector2.zero to set the Handle position to the initial (middle of joystick background).
        handle.anchoredPosition = Vector2.zero;
    }
}

// ---- Floating Joystick ----
public class FloatingJoystick : Joystick
{
    // Creates a new FloatingJoystick position type with a value of Vector2.zero
    Vector2 joystickCenter = Vector2.zero;

    /// <summary>
    /// Stays hidden until a press, when OnPointerDown shows it under the finger.
    /// </summary>
    void Start()
    {
        //Disable the background when the game start.
        background.gameObject.SetActive(false);
    }

    //I will override my OnDrag method which come from Joystick class
    public override void OnDrag(PointerEventData eventData)
    {
        // Half the background width is the stick radius. With width 200 the radius is 100, so an
        // offset of (50,0) gives (0.5,0), while (300,400), of length 500, is cut back to its
        // direction (0.6,0.8).
        Vector2 dir = eventData.position - joystickCenter;

        // This works the same as the FixedJoystick, the difference is how we get the value for joystickCenter
        inputVector = (dir.magnitude > background.sizeDelta.x / 2f) ? dir.normalized : dir / (background.sizeDelta.x / 2f);

        // The handle sits at radius × handleLimit × inputVector from its anchor; with radius 100,
        // a handleLimit of 1.5 lets it travel 150 px.
        handle.anchoredPosition = (inputVector * background.sizeDelta.x / 2f) * handleLimit;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        //If the player touches the screen, activate the background using a fixed position and initialize the handle position.
        background.gameObject.SetActive(true);
        //You set the new background position using Transform (you'll see that the joystick background becomes visible)
        background.position = eventData.position;
        // you start with no input movement.
        handle.anchoredPosition = Vector2.zero;
        // Drags are measured from the press point, where the background was just placed, so the
        // first drag starts near zero.
        joystickCenter = eventData.position;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        // While hidden the handle keeps its last offset; the next OnPointerDown recentres it.
        background.gameObject.SetActive(false);
        inputVector = Vector2.zero;
    }
}
