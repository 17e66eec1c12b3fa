using UnityEngine;
public class PickupButton : MonoBehaviour
{
    public Enemy[] enemiesToDestroy;
    public GameObject pickup;
    public GameObject door;
    public GameObject[] activeLights;
    private bool lights;
    public bool openDoor;
    private bool killsOpenDoor = true;
    private bool buttonPressed;

    private bool closingDoor;

    //The button can only fully open the door only after these many kills are met.
    public bool killsOnly;
    public int killsRequired;

    public AudioClip openAudio;
    public AudioClip closeAudio;

    public Material buttonActive;
    public Material buttonInactive;
    void Start()
    {
        if(openDoor)
        {
            door.GetComponent<Animator>().SetBool("Open", true);
        }
        for (int i = 0; i < activeLights.Length; i++)
        {
            activeLights[i].GetComponent<MeshRenderer>().material = buttonInactive;
        }

    }

    void Update()
    {
        if(openDoor)
        {
            UseDoor(true, 1f, openAudio, true);
            return;
        }
        else if(closingDoor)
        {
            UseDoor(false, 1.3f, closeAudio, false);
        }

        if(killsOnly)
        {
                if(DataManager.EnemiesKilled >= killsRequired)
                {
                    UseDoor(true, 1f, openAudio, true);
                    killsOnly = false;
                    // Keeps it open: otherwise the closingDoor branch shuts it on the next frame.
                    openDoor = true;

                    //Change the lights when the kills are met.
                    for(int i = 0; i < activeLights.Length; i++)
                    {
                        activeLights[i].GetComponent<MeshRenderer>().material = buttonActive;
                    }
                }
        }

        if(DataManager.EnemiesKilled >= killsRequired)
        {
            if(killsOpenDoor && buttonPressed)
            {
                //Change the lights when the kills are met.
                for(int i = 0; i < activeLights.Length; i++)
                {
                    activeLights[i].GetComponent<MeshRenderer>().material = buttonActive;
                }
                OpenDoor(true, true, 1f, openAudio);
                killsOpenDoor = false;
            }
        }

    }
    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject == pickup)
        {
            buttonPressed = true;
            OpenDoor(true, true, 1f, openAudio);

            if(killsRequired == 0 || DataManager.EnemiesKilled >= killsRequired)
            {
                //Change the lights when an object is on the button.
                for(int i = 0; i < activeLights.Length; i++)
                {
                    activeLights[i].GetComponent<MeshRenderer>().material = buttonActive;
                }
            }
        }

    }

    void OnTriggerExit(Collider other)
    {
        if(other.gameObject == pickup)
        {
            OpenDoor(false, false, 1.3f, closeAudio);
            buttonPressed = false;

            //Change the lights from green to red once the object is not on the button.
            for(int i = 0; i < activeLights.Length; i++)
            {
                activeLights[i].GetComponent<MeshRenderer>().material = buttonInactive;
            }
        }
    }

    private void UseDoor(bool open, float pitch, AudioClip audio, bool closeDoor)
    {
        if(closingDoor != closeDoor)
        {
            door.GetComponent<Animator>().SetBool("Open", open);
            door.GetComponent<AudioSource>().pitch = pitch;
            door.GetComponent<AudioSource>().PlayOneShot(audio);

            closingDoor = closeDoor;
        }
    }

    //buttonDown: Animation of button - Open: Level door(s) - Pitch: The pitch of the audio of the level door(s)
    private void OpenDoor(bool buttonDown, bool open, float pitch, AudioClip audio)
    {
        if(buttonPressed)
        {
            GetComponent<Animator>().SetBool("ButtonDown", buttonDown);
            if(door != null)
            {
                if(DataManager.EnemiesKilled >= killsRequired)
                {
                    door.GetComponent<Animator>().SetBool("Open", open);
                    door.GetComponent<AudioSource>().pitch = pitch;
                    door.GetComponent<AudioSource>().PlayOneShot(audio);

                    if(enemiesToDestroy.Length != 0)
                    {
                        for(int i = 0; i < enemiesToDestroy.Length; i++)
                        {
                            enemiesToDestroy[i].TakeDamage(9999);
                        }
                    }
                }
            }
        }
    }
}
