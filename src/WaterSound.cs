/*
 * Keeps a sound source near the player along a path. Awake collects the positions of the Waypoints
 * children. Each frame, sorting finds the two waypoints nearest the player, and the first child
 * eases toward the closest point between them. At least two waypoints are needed.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterSound : MonoBehaviour
{
    List<Vector3> waypoints = new List<Vector3>();
    Transform player = null;
    Transform soundSource;

    private void Awake()
    {
        for(int i = 0; i < transform.Find("Waypoints").childCount; i ++)
        {
            waypoints.Add(transform.Find("Waypoints").GetChild(i).position);
        }

        soundSource = transform.GetChild(0);
    }

    // Update is called once per frame
    void Update()
    {
        if(player != null)
        {
            waypoints.Sort((x, y) => (player.position - x).sqrMagnitude.CompareTo((player.position - y).sqrMagnitude));

            soundSource.position = Vector3.Lerp(soundSource.position, ClosestPointOnLine(waypoints[0], waypoints[1], player.position),
                Time.deltaTime * 2);
        }
        else if(GameManager.instance.playerInstance != null)
        {
            player = GameManager.instance.playerInstance.transform;
        }

    }

        // Vector3 version.  
    Vector3 ClosestPointOnLine(Vector3 vA, Vector3 vB, Vector3 vPoint)
    {
        // Projects the point onto the line from A to B and clamps it to the ends. For A=(0,0,0),
        // B=(10,0,0) and P=(4,3,0), t is 4 and the result is (4,0,0); t below 0 returns A and t
        // above 10 returns B.
        var pointOffset = vPoint - vA;
        var lineDirection = (vB - vA).normalized;

        var lineLength = Vector3.Distance(vA, vB);
        var t = Vector3.Dot(lineDirection, pointOffset);

        if (t <= 0)
            return vA;

        if (t >= lineLength)
            return vB;

        return vA + lineDirection * t;
    }
}
