/*
 * Calls Rotate with the first PlayerController found, and in ShootAR calls Shoot only when a
 * raycast from Firepoint, within weapons.Range against mask, hits an object tagged PlayerTag.
 */
using UnityEngine;

public class DarkEnemyShooting : EnemyShooting
{
    Transform player;

    void Update()
    {
        // Searches the scene every frame until a player turns up, then keeps using the cached
        // transform.
        if (FindObjectOfType<PlayerController>() && !player)
        {
            player = FindObjectOfType<PlayerController>().transform;
        }
        
        if (player)
        {
            Rotate(player.transform);
        }
    }

    public override void ShootAR(Transform player)
    {
        if (Physics.Raycast(Firepoint.transform.position, Firepoint.transform.forward, out RaycastHit hit, weapons.Range, mask))
        {
            if (hit.collider.tag == PlayerTag)
            {
                Shoot(hit);
            }
            else if (hit.collider.tag != PlayerTag)
            {
                PlayAnimation(false);
            }
        }
    }
}
