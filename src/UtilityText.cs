/*
 * Holds an editable text block that GetText hands to callers.
 */
using UnityEngine;

public class UtilityText : MonoBehaviour
{
    [TextArea] public string utilityText;

    public string GetText()
    {
        return utilityText;
    }
}
