/*
 * Connects the player's HUD and menus to the gameplay scripts. Each frame it scales the health and
 * heat bars from Player and PlayerShooting, shows Player's prompt text and toggles pause on
 * Escape. SetPlayerScripts must supply those references before the first Update. The public
 * methods serve menu buttons and sliders: they store settings in PlayerPrefs, save or load
 * progress through SaveInformation, and fade to another scene through the Animator.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

//gets placed on the player object
public class PlayerUI : MonoBehaviour
{
    // Get a reference to all the health, fuel, heat and other UI features. Most of these will be sliders.
    [HideInInspector] public Animator anim;
    [HeaderAttribute("UI Elements")]
    [SerializeField]
    private RectTransform fuelFill;
    [SerializeField]
    private RectTransform healthFill;
    [SerializeField]
    private RectTransform heatFill;
    [SerializeField]
    private TMP_Text UIText;
    [SerializeField]
    private Slider lookSensitivitySlider;
    [SerializeField]
    private Slider zoomSensitivitySlider;
    [SerializeField]
    private Slider volumeSlider;
    [SerializeField]
    private GameObject pauseMenu;
    [SerializeField]
    private GameObject settingsMenu;
    [SerializeField]
    private GameObject controlsMenu;
    [SerializeField]
    private GameObject androidUI;
    public GameObject[] crosshair;
    [SerializeField]
    private Color hitTargetColor;
    public GameObject[] hitTarget;
    public GameObject crosshairZoomed;
    //reference to connect player data to ui
    public PlayerController PC;
    public JumpController FC;
    public Player player;
    public SaveInformation saveInfo;
    public PlayerShooting PS;
    public Psychokinesis PK;

    [HideInInspector] public int level;

    public AudioMixer audioMixer;

    void Start()
    {
        anim = GetComponent<Animator>();

        // Clears any pause left over from earlier play, since this static flag is shared across
        // scripts.
        DataManager.GamePaused = false;

        // PlayerPrefs returns 0 for a missing key, so 0 is read as nothing saved, and a stored
        // value of exactly 0 is never restored.
        if(PlayerPrefs.GetFloat("Volume") != 0)
        {
            volumeSlider.value = PlayerPrefs.GetFloat("Volume");
        }

        for(int i = 0; i < hitTarget.Length; i ++){
				hitTarget[i].GetComponent<UnityEngine.UI.Image>().color = hitTargetColor;
			}
    }

    public void SetPlayerScripts(PlayerController _PC, JumpController _FC, Player _Player, SaveInformation _Data,
        PlayerShooting _PS, Psychokinesis _PK)
    {
        PC = _PC;
        FC = _FC;
        player = _Player;
        saveInfo = _Data;
        PS = _PS;
        PK = _PK;

        // Sensitivities are saved as slider values and divided by 100 for PlayerController, so a
        // slider value of 50 becomes 0.5.
        if (PlayerPrefs.GetFloat("LookSensitivity") != 0)
        {
            lookSensitivitySlider.value = PlayerPrefs.GetFloat("LookSensitivity");
            PC.tempLookSensitivity = PlayerPrefs.GetFloat("LookSensitivity") / 100;
        }

        if (PlayerPrefs.GetFloat("ZoomSensitivity") != 0)
        {
            zoomSensitivitySlider.value = PlayerPrefs.GetFloat("ZoomSensitivity");
            PC.zoomedLookSensitivity = PlayerPrefs.GetFloat("ZoomSensitivity") / 100;
        }
    }

    void Update()
    {
        SetHealthAmount(player.GetHealth());
        //this calls the function below that scales the slider with a number equal to the health value
        SetHeatAmount(PS.CheckHeatAmount());
        SetUIText(player.uIText);


        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TogglePauseMenu();
        }
    }

    public void TogglePauseMenu()
    {
        // Settings and controls are always hidden here, and the pause flag follows whether the
        // pause menu is now showing.
        pauseMenu.SetActive(!pauseMenu.activeSelf);
        settingsMenu.SetActive(false);
        controlsMenu.SetActive(false);
        // If the pause menu is active
        DataManager.GamePaused = pauseMenu.activeSelf;

    }

    public void ToggleSettingsMenu()
    {
        // Flipping both panels swaps between pause and settings. GamePaused is left alone, so the
        // game stays paused while settings are open.
        settingsMenu.SetActive(!settingsMenu.activeSelf);
        pauseMenu.SetActive(!pauseMenu.activeSelf);
    }

    public void ToggleControlsMenu(){
        controlsMenu.SetActive(!controlsMenu.activeSelf);
        pauseMenu.SetActive(!pauseMenu.activeSelf);
    }

   // Set the fuelFill to change size based on the variable supply
    private void SetFuelAmount(float supply)
    {
        fuelFill.localScale = new Vector3(supply, 1f, 1f);
    }

    //Set the Health meter to reduce when health is taken
    private void SetHealthAmount(float amount)
    {
        healthFill.localScale = new Vector3(amount, 1f, 1f);
    }

    //Set the heat meter to increae when the player is shooting.
    private void SetHeatAmount(float amount)
    {
        heatFill.localScale = new Vector3(amount, 1f, 1f);
    }

	// This is used for interact prompts and hints for shooting with different weapons.
    private void SetUIText(string output)
    {
        UIText.text = output;
    }

      ////////////////////////////////////button methods

    public void SaveProress(){
        saveInfo.SaveData();
    }

    // Call a load level method if you want everything saved for when you load
    public void LoadProgress()
    {
        saveInfo.LoadScene();
        // The flag is set after the load call, which Unity carries out on the next frame, so
        // scripts in the loaded scene can read it.
        DataManager.LoadingProgress = true;
    }

    //this fades out to the next level when the level is complete
    public void LevelComplete()
    {
        // Targets the next build index, so from scene 2 the fade leads to scene 3.
        FadeOut(SceneManager.GetActiveScene().buildIndex + 1);
    }
    public void FadeOut(int LevelIndex)
    {
        level = LevelIndex;
        // FadeComplete loads whatever index is stored here, so FadeOut must set level first.
        // Without it, level is 0 and the first build scene loads.
        player.GetComponent<PlayerController>().playerUI.anim.SetTrigger("FadeOut");
    }
    public void FadeComplete()
    {
        SceneManager.LoadScene(level);
    }

    public void PickUpItem()
    {
        // Lets a button toggle holding, but only while Psychokinesis sees a pickup in reach.
        if (PK.pickUpAvailable)
        {
            PK.targetPickedUp = !PK.targetPickedUp;
        }
    }

    public void SetVolume(Slider slider)
    {
        audioMixer.SetFloat("MasterVolume", slider.value);

        PlayerPrefs.SetFloat("Volume", slider.value);
    }

    public void SetLookSensitivity(Slider slider)
    {
        float tempSensitivity = slider.value / 100;

        // tempLookSensitivity is the normal-view value that PlayerShooting restores after
        // auto-fire. The live lookSensitivity changes only when not zoomed, so the zoom value
        // stays in force while zooming.
        PC.tempLookSensitivity = tempSensitivity;

        PlayerPrefs.SetFloat("LookSensitivity", slider.value);

        if (!PC.zooming)
        {
            PC.lookSensitivity = tempSensitivity;
        }
    }

    public void SetZoomSensitivity(Slider slider)
    {
        float tempSensitivity = slider.value / 100;

        PC.zoomedLookSensitivity = tempSensitivity;

        PlayerPrefs.SetFloat("ZoomSensitivity", slider.value);

        // Mirrors SetLookSensitivity: the zoomed value becomes live only if the player is zoomed
        // right now.
        if (PC.zooming)
        {
            PC.lookSensitivity = tempSensitivity;
        }
    }

    public void SetQuality(int _Index)
    {
        QualitySettings.SetQualityLevel(_Index);
    }

    public void SetFullscreen(bool isFullscreen)
    {
        Screen.fullScreen = isFullscreen;
    }

    public void Quit()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
