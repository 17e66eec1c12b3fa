/*
 * Feeds this object's world position to the material's _Position property every frame.
 */
using UnityEngine;

public class SetPosition : MonoBehaviour
{
    public Material mat;

    // Sends location for visibility master to solidify background
    void Update()
    {
        mat.SetVector("_Position", transform.position);
    }
}
