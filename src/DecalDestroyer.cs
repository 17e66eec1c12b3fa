/*
 * Destroys a bullet decal's game object lifeTime seconds after it appears, by running Start as a
 * coroutine that waits first.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Class to use on a bullet decal object.
/// </summary>
public class DecalDestroyer : MonoBehaviour
{
    public float lifeTime = 5f;

    /// <summary>
    /// A coroutine that destroys the decal after a specific amount of time.
    /// </summary>
    IEnumerator Start ()
    {
        yield return new WaitForSeconds (lifeTime);
        Destroy (gameObject);
    }
}
