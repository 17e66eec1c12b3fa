/*
 * Drives the level's UI object by calling its methods by name through Play.Run and checks the HUD
 * fills, pause and its sub-menus, slider settings and saved progress. Settings land in three
 * places: the audio mixer, the PlayerController and PlayerPrefs. The second test quits to the main
 * menu and comes back to see the sliders reloaded from those prefs. Save and load go through
 * PlayerPrefs keys for the scene index and the player position.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HudTests
{
    static PlayerController Controller => Setup.Of<PlayerController>();
    /// <summary>
    /// Each entry is a UI method with a slider and its value; look 30 and zoom 20 reach the
    /// controller as 0.3 and 0.2, a factor of one hundred.
    /// </summary>
    static readonly string[] Sliders = { "SetVolume VolumeSlider=-30", "SetLookSensitivity LookSlider=30", "SetZoomSensitivity ZoomSlider=20" };

    [Fact]
    public void HudAndPauseMenu()
    {
        Play.Load(1);
        Play.Run("call Player TakeDamage 40");
        Play.Run("40 Vertical=1 Fire1");
        // After 40 damage the health fill scale is 0.6, that is 60 of 100, and 40 frames of firing
        // leave heat between 0.1 and 0.2.
        Assert.Equal(0.6f, Play.Find("UI/HealthFill").transform.localScale.x, 2);
        Assert.InRange(Play.Find("UI/HeatFill").transform.localScale.x, 0.1f, 0.2f);
        Assert.Equal("Shoot the dummy ahead.", Setup.Text);
        Play.Run("1 Escape");
        Assert.True(DataManager.GamePaused && Setup.On("UI/PauseMenu"));
        Play.Run("call UI ToggleSettingsMenu");
        // Opening settings hides the pause menu while the game stays paused.
        Assert.True(Setup.On("UI/SettingsMenu") && !Setup.On("UI/PauseMenu") && DataManager.GamePaused);
        foreach (string c in Sliders) Play.Run("call UI " + c);
        Play.Run("call UI SetQuality 3");
        Play.Run("call UI SetFullscreen false");
        Play.Get<PlayerUI>("UI").audioMixer.GetFloat("MasterVolume", out float volume);
        Assert.Equal(-30f, volume);
        Assert.Equal((0.3f, 0.2f), (Controller.lookSensitivity, Controller.zoomedLookSensitivity));
        Assert.Equal((-30f, 30f, 20f), (PlayerPrefs.GetFloat("Volume"), PlayerPrefs.GetFloat("LookSensitivity"), PlayerPrefs.GetFloat("ZoomSensitivity")));
        Assert.True(QualitySettings.GetQualityLevel() == 3 && !Screen.fullScreen);
        // Fullscreen is engine state that Play.Load does not touch, so it is put back by hand.
        Screen.fullScreen = true;
        Play.Run("call UI ToggleSettingsMenu");
        Play.Run("call UI ToggleControlsMenu");
        Assert.True(Setup.On("UI/ControlsMenu") && !Setup.On("UI/PauseMenu") && !Setup.On("UI/SettingsMenu"));
        Play.Run("call UI ToggleControlsMenu");
        Assert.True(Setup.On("UI/PauseMenu"));
        Play.Run("1 Escape");
        Assert.False(DataManager.GamePaused || Setup.On("UI/PauseMenu"));
        // Quit reaches the main menu one frame later.
        Play.Run("call UI Quit");
        Play.Run("1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SlidersRestoredAtStart()
    {
        Play.Load(1);
        foreach (string c in Sliders) Play.Run("call UI " + c);
        Play.Run("call UI Quit");
        Play.Run("2");
        // The mixer is reset to 0 in the menu, so the -30 read later must come from the saved
        // prefs and not from mixer state surviving the scene change.
        Play.Get<MainMenuScript>("MainMenu").audioMixer.SetFloat("MasterVolume", 0);
        Play.Run("call MainMenu PlayGame");
        Play.Run("65");
        Assert.Equal((-30f, 30f, 20f), (Play.Get<Slider>("VolumeSlider").value, Play.Get<Slider>("LookSlider").value, Play.Get<Slider>("ZoomSlider").value));
        Play.Get<PlayerUI>("UI").audioMixer.GetFloat("MasterVolume", out float volume);
        Assert.Equal((-30f, 0.3f, 0.2f), (volume, Controller.lookSensitivity, Controller.zoomedLookSensitivity));
        // Holding Fire2 applies the zoomed sensitivity 0.2, and one frame after release it is back
        // to 0.3.
        Play.Run("5 Fire2");
        Assert.Equal(0.2f, Controller.lookSensitivity);
        Play.Run("1");
        Assert.Equal(0.3f, Controller.lookSensitivity);
    }

    [Fact]
    public void SaveAndLoadProgress()
    {
        Play.Load(1);
        Play.Run("30 Vertical=1");
        // Saving after 30 frames of walking stores scene 1 and the exact position; the sideways
        // walk that follows means the load must bring the player back.
        Play.Run("call UI SaveProress");
        Vector3 saved = Setup.Player.position;
        Assert.Equal((1, saved.x, saved.y, saved.z), (PlayerPrefs.GetInt("SceneIndex"), PlayerPrefs.GetFloat("PlayerPosX"),
            PlayerPrefs.GetFloat("PlayerPosY"), PlayerPrefs.GetFloat("PlayerPosZ")));
        Play.Run("30 Horizontal=1");
        Play.Run("1 Escape");
        // Loading from the pause menu reloads Map1 within 4 frames and leaves neither the pause
        // flag nor the loading flag set.
        Play.Run("call UI LoadProgress");
        Play.Run("4");
        Assert.Equal("Map1", SceneManager.GetActiveScene().name);
        Assert.True(saved.z > 4 && Vector3.Distance(saved, Setup.Player.position) < 0.01f);
        Assert.False(DataManager.GamePaused || DataManager.LoadingProgress);
    }
}
