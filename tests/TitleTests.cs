/*
 * Checks the Logo and Title scenes: the timed switch from Logo to Title, the select sound, the
 * mode flags and load delay of each title button, the delayed quit, and the wipe of PlayerPrefs by
 * joystick button 3.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : EngineTest
{
    [Fact]
    public void LogoLoadsTitleAfterSixSeconds()
    {
        Load("Logo");
        Wait(5.9f);
        // At 5.9 s the logo is still showing with the cursor hidden, and by 6.1 s Title has
        // loaded.
        Assert.Equal("Logo", Engine.sceneName);
        Assert.False(Cursor.visible);
        Wait(0.2f);
        Assert.Equal("Title", Engine.sceneName);
    }

    [Fact]
    public void SelectingAnotherButtonPlaysTheSelectSound()
    {
        Load("Title");
        Wait(0.1f);
        Assert.Empty(Engine.sounds);
        Commands.Run("select Continue");
        Assert.Equal(new[] { "Select" }, Engine.sounds);
    }

    [Theory]
    [InlineData("Start", false, false, "Main", 3f)]
    [InlineData("StrongStart", false, true, "Main", 3f)]
    [InlineData("Continue", true, false, "Main", 3f)]
    [InlineData("Options", false, false, "Options", 1f)]
    public void ButtonsSetTheModeAndLoadTheirScene(string button, bool modeSelect, bool strong, string scene, float delay)
    {
        Load("Title");
        // Both flags start at the opposite of the expected values, so a pass shows that the button
        // set them.
        Title3.modeSelect = !modeSelect;
        Title3.strongNewGame = !strong;
        Wait(0.1f);
        Get<Button>(button).onClick.Invoke();
        Assert.Contains("Decide", Engine.sounds);
        // The scene is still Title at delay minus 0.1 s after the click and has changed by delay
        // plus 0.1 s.
        Wait(delay - 0.1f);
        Assert.Equal("Title", Engine.sceneName);
        Wait(0.2f);
        Assert.Equal(scene, Engine.sceneName);
        if (scene == "Main")
        {
            Assert.Equal(modeSelect, Title3.modeSelect);
            Assert.Equal(strong, Title3.strongNewGame);
        }
    }

    [Fact]
    public void EndQuitsAfterThreeSeconds()
    {
        Load("Title");
        Wait(0.1f);
        Get<Button>("End").onClick.Invoke();
        Wait(2.8f);
        // The quit happens between 2.8 s and 3.0 s after the click.
        Assert.False(Application.isQuitting);
        Wait(0.2f);
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void JoystickButtonThreeWipesSavedData()
    {
        PlayerPrefs.SetFloat("XSPEED", 2f);
        PlayerPrefs.SetInt("Icon_3", 1);
        Load("Title");
        Wait(0.1f);
        Input.Press(KeyCode.Joystick1Button3);
        Wait(0.1f);
        // Both a speed setting and an Icon key are removed, and Decide plays.
        Assert.False(PlayerPrefs.HasKey("XSPEED"));
        Assert.False(PlayerPrefs.HasKey("Icon_3"));
        Assert.Contains("Decide", Engine.sounds);
    }
}
