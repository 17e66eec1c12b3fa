/*
 * Pulls a child camera in toward its parent when anything in mask lies between them, and eases it
 * back out to maxDistance once the line is clear.
 */
using UnityEngine;

public class CameraCollision : MonoBehaviour
{
    public float distance, minDistance = 2, maxDistance = 6.5f, smooth = 5;
    Vector3 cameraPos;
    public LayerMask mask;

    void Awake()
    {
        cameraPos = transform.localPosition.normalized;
        distance = transform.localPosition.magnitude;
    }

    void Update()
    {
        Vector3 farthestPosition = transform.parent.TransformPoint(cameraPos * maxDistance);
        RaycastHit hit;
        if (Physics.Linecast(transform.parent.position, farthestPosition, out hit, mask))
        {
            // Stops at 80% of the hit distance within the limits: a hit at 5 gives 4, while a hit
            // at 1 gives 0.8, which is raised to minDistance 2.
            distance = Mathf.Clamp(hit.distance * 0.8f, minDistance, maxDistance);
        }
        else
        {
            distance = maxDistance;
        }

        transform.localPosition = Vector3.Lerp(transform.localPosition, cameraPos * distance, Time.deltaTime * smooth);
    }
}
