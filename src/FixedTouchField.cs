/*
 * Turns a drag on a UI element into a per-frame movement delta in TouchDist. Pointer down records
 * the pointer id and start position. While pressed, each Update follows the touch with that finger
 * id, or the mouse when no such touch exists, and stores the change since the previous frame.
 * After release, the delta is zeroed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FixedTouchField : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    [HideInInspector] public Vector2 TouchDist;
    [HideInInspector] public Vector2 PointerOld;
    [HideInInspector] protected int PointerId;
    [HideInInspector] public bool Pressed;

    void Update() {
        if (Pressed) {
            int index = System.Array.FindIndex(Input.touches, touch => touch.fingerId == PointerId);
            if (index >= 0) {
                TouchDist = Input.touches[index].position - PointerOld;
                PointerOld = Input.touches[index].position;
            } else {
                TouchDist = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - PointerOld;
                PointerOld = Input.mousePosition;
            }
        } else {
            TouchDist = new Vector2();
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        Pressed = true;
        PointerId = eventData.pointerId;
        PointerOld = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData) {
        Pressed = false;
    }
}
