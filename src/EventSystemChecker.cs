/*
 * At Awake, adds an EventSystem with a standalone input module when the scene has none, so that UI
 * components receive pointer events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/* Create an eventSystem if there is none
*/
public class EventSystemChecker : MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {
        if (!FindObjectOfType<EventSystem>())
        {
            var eventSystem = new GameObject("EventSystem");
            eventSystem.AddComponent<EventSystem>();
            eventSystem.AddComponent<StandaloneInputModule>().forceModuleActive = true;
        }
    }
}
