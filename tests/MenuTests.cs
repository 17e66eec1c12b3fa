/*
 * Covers the main menu: its panels, the settings it writes to the mixer, quality, screen and
 * PlayerPrefs, and what a fresh launch reads back. Relaunch clears the statics but keeps
 * PlayerPrefs, unlike Play.Load. Before relaunching, the tests move engine state away from the
 * saved values to show that the menu restores them. Playing, quitting and continuing a save are
 * checked through the active scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    // The game launched again: the saved prefs stay, the statics reset.
    static void Relaunch()
    {
        // These are the statics Play.Load clears, minus GamePaused and LoadingProgress, and the
        // prefs are left intact.
        DataManager.versionReceived = DataManager.simplified = DataManager.thirdPerson = false;
        Engine.LoadScene(0);
        Engine.Frames(2);
    }

    static string Label => Play.Get<TMP_Text>("Label").text;

    [Fact]
    public void MainMenuAndItsSettings()
    {
        Play.Load(0);
        // With prefs cleared, the label shows Very Low, the name of quality 0.
        Assert.Equal("Very Low", Label);
        Assert.Equal("ComputerControls", Play.Get<Image>("ControlsImage").sprite.name);
        Assert.Equal("Music", Play.Get<AudioSource>("MainMenu").lastPlayed.name);
        Play.Run("call MainMenu OptionsMenu");
        Assert.True(Setup.On("OptionsMenu") && !Setup.On("FrontScreen"));
        Play.Run("call MainMenu OptionsMenu");
        Play.Run("call MainMenu ControlsMenu");
        Assert.True(Setup.On("ControlsMenu") && !Setup.On("FrontScreen") && !Setup.On("OptionsMenu"));
        foreach (string c in new[] { "SetVolume -20", "SetQuality 2", "SetFullscreen false", "SetSimplification true", "SetThirdPerson true" })
            Play.Run("call MainMenu " + c);
        Play.Get<MainMenuScript>("MainMenu").audioMixer.GetFloat("MasterVolume", out float volume);
        Assert.Equal(-20f, volume);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.False(Screen.fullScreen);
        Assert.True(DataManager.simplified && DataManager.thirdPerson);
        Assert.Equal((-20f, 2, 1, 1), (PlayerPrefs.GetFloat("Volume"), PlayerPrefs.GetInt("Graphics"),
            PlayerPrefs.GetInt("Simplified"), PlayerPrefs.GetInt("ThirdPerson")));
        // Screen, quality and mixer are moved off the saved values, so the checks after Relaunch
        // pass only if the menu reapplies the prefs: volume -20, quality 2 named Medium, and both
        // toggles on.
        Screen.fullScreen = true;
        QualitySettings.SetQualityLevel(5);
        Play.Get<MainMenuScript>("MainMenu").audioMixer.SetFloat("MasterVolume", 0);
        Relaunch();
        Play.Get<MainMenuScript>("MainMenu").audioMixer.GetFloat("MasterVolume", out volume);
        Assert.Equal(-20f, volume);
        Assert.True(Play.Get<Toggle>("SimplifiedToggle").isOn && Play.Get<Toggle>("ThirdPersonToggle").isOn);
        Assert.Equal((-20f, 2, "Medium"), (Play.Get<Slider>("VolumeSlider").value, QualitySettings.GetQualityLevel(), Label));
    }

    [Fact]
    public void SavedQualityShowsItsName()
    {
        Play.Load(0);
        // For each index i, quality is forced to 5 before relaunch, so level i, dropdown value i
        // and label names[i] must all come from the saved Graphics pref.
        string[] names = { "Very Low", "Low", "Medium", "High" };
        for (int i = 0; i < names.Length; i++)
        {
            Play.Run("call MainMenu SetQuality " + i);
            QualitySettings.SetQualityLevel(5);
            Relaunch();
            Assert.Equal((i, i, names[i]), (QualitySettings.GetQualityLevel(), Play.Get<TMP_Dropdown>("GraphicsDropdown").value, Label));
        }
    }

    [Fact]
    public void PlayGameFadesInAndQuitQuits()
    {
        Play.Load(0);
        Play.Run("call MainMenu PlayGame");
        // The fade keeps the main menu active for 50 frames, and scene 1 is active by frame 65.
        Play.Run("50");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Play.Run("15");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(DataManager.LoadingProgress);
        Play.Load(0);
        // QuitRequested is not cleared by Play.Load, so finally resets it even when the assert
        // fails.
        try
        {
            Play.Run("call MainMenu Quit");
            Assert.True(Engine.QuitRequested);
        }
        finally { Engine.QuitRequested = false; }
    }

    [Fact] // continuing from the main menu
    public void LoadGameRestoresSavedLevelAndPlace()
    {
        // Scene 2 is used so the restored build index can be told apart from the new-game scene 1.
        Play.Load(2);
        Play.Run("30 Vertical=1");
        Play.Run("call UI SaveProress");
        Vector3 saved = Play.Find("Player").transform.position;
        Play.Run("call UI Quit");
        Play.Run("2");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Play.Run("call MainMenu LoadGame");
        Play.Run("70");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.True(saved.z > 4 && Vector3.Distance(saved, Play.Find("Player").transform.position) < 0.01f);
        Assert.False(DataManager.LoadingProgress);
    }
}
