/*
 * Stores the active scene index and this object's position in PlayerPrefs, and reloads the stored
 * scene on request.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

//attach to player object, saves position and index upon request or regularly
public class SaveInformation : MonoBehaviour
{
    public void SaveData()
    {

        PlayerPrefs.SetInt("SceneIndex", SceneManager.GetActiveScene().buildIndex);

        PlayerPrefs.SetFloat("PlayerPosX", transform.position.x);
        PlayerPrefs.SetFloat("PlayerPosY", transform.position.y);
        PlayerPrefs.SetFloat("PlayerPosZ", transform.position.z);

    }

    public void LoadScene()
    {
        // With nothing saved, GetInt returns 0, so the first scene in the build loads.
        SceneManager.LoadScene(PlayerPrefs.GetInt("SceneIndex"));
    }

    //can be added to a singleton for quickload/continueprogress when first opening language or main menu
    public void LoadPosition()
    {
        transform.position = new Vector3(PlayerPrefs.GetFloat("PlayerPosX"), PlayerPrefs.GetFloat("PlayerPosY"), PlayerPrefs.GetFloat("PlayerPosZ"));
    }
}
