/*
 * Runs the main menu. It restores saved preferences from PlayerPrefs (control mode, camera mode,
 * volume and quality) into the UI and DataManager, toggles sub-menus, and saves changes made
 * through the UI handlers. Starting or loading a game only stores the target scene and fires the
 * animator's "FadeOut" trigger. FadeComplete then loads that scene and, when loading a save, flags
 * DataManager to restore progress.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Audio;

public class MainMenuScript : MonoBehaviour {
    [Header("Controls: ")]
    public bool simplified;
    public bool thirdPerson;
    [SerializeField] Transform graphics;
    [SerializeField] GameObject frontScreen;
    [SerializeField] GameObject optionsMenu;
    [SerializeField] GameObject controlsMenu;
    [SerializeField] Slider volumeSlider;
    public AudioMixer audioMixer;
    public bool isAndroid;
    public Sprite androidControls;
    public Sprite computerControls;
    public Toggle simplifiedToggle;
    public Toggle thirdPersonToggle;
    Animator anim;
    int level;
    bool loadingGame;

    void Start() {
        // cache and check our playerprefs value
        if (PlayerPrefs.GetInt("Simplified") == 1) {
            simplified = true;
        }
        else {
            simplified = false;
        }
        if (PlayerPrefs.GetInt("ThirdPerson") == 1) {
            thirdPerson = true;
        }
        else {
            thirdPerson = false;
        }

        // only set the values on the data manager upon first loading into mainscene
        if (!DataManager.versionReceived) {
            DataManager.simplified = simplified;
            DataManager.thirdPerson = thirdPerson;
            DataManager.versionReceived = true;
        }
        // The toggles show DataManager's values, which may already differ from the prefs this
        // session. Setting isOn raises each toggle's value-changed event, so any handler bound to
        // it also runs.
        simplifiedToggle.isOn = DataManager.simplified;
        thirdPersonToggle.isOn = DataManager.thirdPerson;
        GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
        anim = GetComponent<Animator>();
        StartSetGraphics();

        // A saved volume of exactly 0 looks the same as no saved value, so the slider keeps its
        // default in that case.
        if (PlayerPrefs.GetFloat("Volume") != 0) {
            volumeSlider.value = PlayerPrefs.GetFloat("Volume");
        }
        if (isAndroid) {
            controlsMenu.transform.Find("Body").Find("ControlsImage").GetComponent<Image>().sprite = androidControls;
        } else {
            controlsMenu.transform.Find("Body").Find("ControlsImage").GetComponent<Image>().sprite = computerControls;
        }
    }

    public void PlayGame() {
        // Targets the next scene in build order.
        FadeOut(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void LoadGame() {
        // This local variable shadows the level field. FadeOut is what stores the value in the
        // field.
        int level = PlayerPrefs.GetInt("SceneIndex");
        loadingGame = true;
        FadeOut(level);
    }

    public void OptionsMenu() {
        // Both objects are flipped, so one screen replaces the other, and a second call swaps them
        // back.
        frontScreen.SetActive(!frontScreen.activeSelf);
        optionsMenu.SetActive(!optionsMenu.activeSelf);
    }

    public void ControlsMenu() {
        frontScreen.SetActive(!frontScreen.activeSelf);
        controlsMenu.SetActive(!controlsMenu.activeSelf);
    }

    public void SetVolume(float _amount) {
        audioMixer.SetFloat("MasterVolume", _amount);
        
        PlayerPrefs.SetFloat("Volume", _amount);
    }

    void StartSetGraphics() {
        // A saved quality of 0 and a missing key both give level 0.
        if (PlayerPrefs.GetInt("Graphics") != 0) {
            QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Graphics"));
        } else {
            QualitySettings.SetQualityLevel(0);
        }

        graphics.GetComponent<TMP_Dropdown>().value = QualitySettings.GetQualityLevel();
        
        // Only levels 0 to 4 get a caption; any other level leaves the label text unchanged.
        switch (QualitySettings.GetQualityLevel()) {
            default:
                break;
            case 0:
                graphics.GetChild(0).GetComponent<TMP_Text>().text = "Very Low";
                break;
            case 1:
                graphics.GetChild(0).GetComponent<TMP_Text>().text = "Low";
                break;
            case 2:
                graphics.GetChild(0).GetComponent<TMP_Text>().text = "Medium";
                break;
            case 3:
                graphics.GetChild(0).GetComponent<TMP_Text>().text = "High";
                break;
            case 4:
                graphics.GetChild(0).GetComponent<TMP_Text>().text = "Very High";
                break;
        }
    }

    public void SetQuality(int _Index) {
        QualitySettings.SetQualityLevel(_Index);
        PlayerPrefs.SetInt("Graphics", _Index);
    }

    public void SetFullscreen(bool isFullscreen) {
        Screen.fullScreen = isFullscreen;
    }

    public void SetSimplification(bool isSimplified) {
        simplified = isSimplified;
        DataManager.simplified = isSimplified;
        if (isSimplified) {
            PlayerPrefs.SetInt("Simplified", 1);
        } else {
            PlayerPrefs.SetInt("Simplified", 0);
        }
    }
    public void SetThirdPerson(bool isThirdPerson) {
        thirdPerson = isThirdPerson;
        DataManager.thirdPerson = isThirdPerson;
        if (isThirdPerson) {
            PlayerPrefs.SetInt("ThirdPerson", 1);
        } else {
            PlayerPrefs.SetInt("ThirdPerson", 0);
        }
    }

    public void FadeOut(int LevelIndex) {
        level = LevelIndex;
        anim.SetTrigger("FadeOut");
    }

    public void FadeComplete() {
        SceneManager.LoadScene(level);
        if (loadingGame) {
            // SceneManager.LoadScene finishes loading on the next frame, so this flag is set
            // before the new scene's objects start.
            DataManager.LoadingProgress = true;
        }
    }

    private void OnDisable() {
        GetComponent<AudioSource>().Stop();
    }

    public void Quit() {
        Application.Quit();
    }
}
