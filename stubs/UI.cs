// Stand-in for the Unity engine's UI (images, sliders, toggles, the event system, TextMeshPro),
// written from the game scripts' calls. UI objects carry a RectTransform whose position is in
// screen pixels, as on an overlay canvas.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera);
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera, rotation and scale are ignored and the result is always true, unlike
            // Unity, which returns false when the point's ray misses the rectangle's plane.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }

        /// <summary>
        /// The camera is ignored and the point comes back unchanged, unlike Unity, which projects
        /// it through the camera when one is given.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return worldPoint; }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Slider : MonoBehaviour
    {
        public float minValue, maxValue = 1;
        float current;
        public SliderEvent onValueChanged = new SliderEvent();
        public float value
        {
            get { return current; }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped == current) return;
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }

        // The value-changed event as a scene wires it: each listener names a behaviour and its
        // method, and the slider to pass to a method that takes one; others get the new value.
        [System.Serializable]
        public class SliderEvent
        {
            public List<Listener> listeners = new List<Listener>();

            public void AddListener(Component target, string method, Slider argument = null)
            {
                listeners.Add(new Listener { target = target, method = method, argument = argument });
            }

            internal void Invoke(float value)
            {
                foreach (Listener l in listeners.ToList()) Engine.Send(l.target, l.method, (object)l.argument ?? value);
            }

            [System.Serializable]
            public class Listener
            {
                public Component target;
                public string method;
                public Slider argument;
            }
        }
    }

    public class Toggle : MonoBehaviour
    {
        /// <summary>
        /// Setting isOn calls no listeners here, unlike Unity's Toggle, which raises
        /// onValueChanged.
        /// </summary>
        public bool isOn;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public int pointerId;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }

    public class StandaloneInputModule : MonoBehaviour
    {
        public bool forceModuleActive;
    }

    // Turns each finger's touch into pointer events, the finger id as pointer id, on the last image
    // in hierarchy order under the finger.
    public class EventSystem : MonoBehaviour
    {
        readonly Dictionary<int, GameObject> pressed = new Dictionary<int, GameObject>();
        readonly Dictionary<int, Vector2> last = new Dictionary<int, Vector2>();

        void Update()
        {
            foreach (int id in pressed.Keys.Where(id => !Engine.Touches.ContainsKey(id)).ToList())
            {
                if (pressed[id] != null) Handler<IPointerUpHandler>(pressed[id])?.OnPointerUp(Event(last[id], id));
                pressed.Remove(id);
            }
            foreach (Touch touch in Input.touches)
            {
                Vector2 point = touch.position;
                if (!pressed.TryGetValue(touch.fingerId, out GameObject down))
                {
                    pressed[touch.fingerId] = down = Engine.SceneObjects().Where(g => g.transform.parent == null).SelectMany(Ordered)
                        .LastOrDefault(g => g.activeInHierarchy && g.GetComponent<UI.Image>() is UI.Image image && image.enabled && Accepts(g, point));
                    if (down != null) Handler<IPointerDownHandler>(down)?.OnPointerDown(Event(point, touch.fingerId));
                }
                else if (down != null && point != last[touch.fingerId]) Handler<IDragHandler>(down)?.OnDrag(Event(point, touch.fingerId));
                last[touch.fingerId] = point;
            }
        }

        static IEnumerable<GameObject> Ordered(GameObject g)
        {
            return new[] { g }.Concat(g.transform.children.SelectMany(c => Ordered(c.gameObject)));
        }

        static bool Accepts(GameObject g, Vector2 point)
        {
            var rect = (RectTransform)g.transform;
            return rect.rect.Contains(point - (Vector2)rect.position)
                && g.GetComponents<ICanvasRaycastFilter>().All(f => f.IsRaycastLocationValid(point, null));
        }

        static T Handler<T>(GameObject g) where T : class
        {
            for (Transform t = g.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().FirstOrDefault() is T found) return found;
            return null;
        }

        static PointerEventData Event(Vector2 point, int id) { return new PointerEventData { position = point, pointerId = id }; }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : MonoBehaviour
    {
        public string text;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : MonoBehaviour
    {
        public int value;
    }

    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
