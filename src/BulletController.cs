/*
 * Moves a bullet along its local down axis at bulletSpeed units per second, and destroys it after
 * bulletLife seconds or when it enters a trigger on the "Obstacle" layer.
 */
using UnityEngine;

/// <summary>
/// Class that controls the bullets created on Procedural Weapons demo.
/// </summary>
public class BulletController : MonoBehaviour
{
    public float bulletSpeed = 20;
    public float bulletLife = 2.0f;

    // Use this for initialization
    void Start ()
    {
        Destroy(gameObject, bulletLife);
	}

    // Update is called once per frame
    void Update()
    {
        transform.Translate(Vector3.down * bulletSpeed * Time.deltaTime);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Obstacle"))
        {
            Destroy(gameObject);
        }
    }
}
