/*
 * Drives the main menu in scene 0 through "click" and "slide" commands. One test checks that the
 * buttons switch panels, load mission scenes 1 and 2, return to the menu on Escape and request a
 * quit. The other checks that the volume slider sets the listener volume and saves it to
 * PlayerPrefs.txt, where the next menu load reads it back.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : Game
{
    [Fact]
    public void MenuButtonsSwitchPanelsLoadMissionsAndQuit()
    {
        EngineHost.LoadScene(0);
        Program.Run("click Missions");
        Assert.True(Obj("MissionsMenuPanel").activeSelf);
        Assert.False(Obj("MainMenuPanel").activeSelf);
        Program.Run("click Mission 0");
        Assert.Equal(1, EngineHost.ActiveSceneIndex);
        Play(0.1f, "Escape");
        Assert.Equal(0, EngineHost.ActiveSceneIndex);
        Program.Run("click Missions");
        Program.Run("click Mission 1");
        Assert.Equal(2, EngineHost.ActiveSceneIndex);
        EngineHost.LoadScene(0);
        Program.Run("click Options");
        Assert.True(Obj("OptionsMenuPanel").activeSelf);
        Program.Run("click Back");
        Assert.True(Obj("MainMenuPanel").activeSelf);
        Program.Run("click Quit");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void VolumeSliderSetsAndSavesTheVolumeThatTheNextStartLoads()
    {
        // Removing the saved prefs first stops a volume left by an earlier run from passing the
        // test.
        File.Delete("PlayerPrefs.txt");
        EngineHost.LoadScene(0);
        Program.Run("click Options");
        Program.Run("slide VolumeSlider 0.3");
        Assert.Equal(0.3f, AudioListener.volume);
        // Resetting to 1 before the reload means 0.3 can only come back from the saved prefs.
        AudioListener.volume = 1;
        EngineHost.LoadScene(0);
        // The volume is checked only after frames have played in the reloaded scene, not straight
        // after the load.
        Play(0.02f);
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(0.3f, Get<UnityEngine.UI.Slider>("VolumeSlider").value);
    }
}
