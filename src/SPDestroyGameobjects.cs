/*
 * Runs once when the player respawns at this object. When DataManager.SpawnLocation equals this
 * object's name, it destroys the listed objects, closes the listed doors with a sound, then
 * removes itself. With both lists empty it removes itself on its first frame; otherwise it keeps
 * checking every frame until the names match.
 */
using UnityEngine;

public class SPDestroyGameobjects : MonoBehaviour
{
    
    public GameObject[] gameObjectsToDestroy;
    public GameObject[] DoorsToClose;
    public AudioClip closeAudio;

    void Update()
    {
        if (gameObjectsToDestroy.Length > 0 || DoorsToClose.Length > 0) // Checking if there are any GameObjects in the array
        {
            // If player dies and section is reloaded, destroy gameobjects specified
            if(DataManager.SpawnLocation == this.gameObject.name)
            {
                for(int i = 0; i < gameObjectsToDestroy.Length; i ++)
                {
                    Destroy(gameObjectsToDestroy[i]);
                }

                // If player dies and section is reloaded, open/close doors specified
                for (int j = 0; j < DoorsToClose.Length; j++)
                {
                    DoorsToClose[j].GetComponent<Animator>().SetBool("Open", false);
                    // Each listed door needs an Animator with an Open bool and an AudioSource.
                    DoorsToClose[j].GetComponent<AudioSource>().pitch = 1.3f;
                    DoorsToClose[j].GetComponent<AudioSource>().PlayOneShot(closeAudio);
                }

                Destroy(GetComponent<SPDestroyGameobjects>());
            }
        }
        else
        {
            Destroy(GetComponent<SPDestroyGameobjects>());
        }
    }
}
