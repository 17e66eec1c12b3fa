/*
 * Switches GameManager's scene camera when this object enters a trigger tagged "CameraChanger";
 * that trigger's name is the camera index, and a name that isn't a number selects camera 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    List<GameObject> sceneCameras = new List<GameObject>();

    private void Start()
    {
        sceneCameras = GameManager.instance.sceneCameras;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "CameraChanger")
        {
            int.TryParse(other.name, out int i);

            GameManager.instance.sceneCamera = sceneCameras[i];
        }
    }
}
