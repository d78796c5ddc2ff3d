/*
 * Checks the Options scene. Horizontal axis input moves only the slider whose button is selected,
 * SaveButton writes the X and Y sliders to XSPEED and YSPEED in PlayerPrefs, and the saved speeds
 * scale mouse look in the next match. The panel toggle is also checked. Value reads a slider by
 * its object name.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OptionsTests : EngineTest
{
    static float Value(string slider) { return Get<Slider>(slider).value; }

    [Fact]
    public void SensitivitySlidersReachTheNextMatchLook()
    {
        Load("Options");
        Wait(0.1f);
        // X starts at 1.5. Two seconds of full right input bring it to 2.3, with its handle at
        // local x = 100.
        Assert.Equal(1.5f, Value("XSlider"));
        Input.SetAxis("Horizontal", 1f);
        Wait(2f);
        Assert.Equal(2.3f, Value("XSlider"), 3);
        Assert.Equal(100f, Find("XHandle").transform.localPosition.x, 3);
        // Once YHandle is selected, the input moves Y down to 1 and leaves X at 2.3.
        Commands.Run("select YHandle");
        Input.SetAxis("Horizontal", -1f);
        Wait(2f);
        Assert.Equal(1f, Value("YSlider"), 3);
        Assert.Equal(2.3f, Value("XSlider"), 3);
        // Slider changes are not stored until Save is clicked.
        Assert.False(PlayerPrefs.HasKey("XSPEED"));
        Commands.Run("click SaveButton");
        Assert.Equal(2.3f, PlayerPrefs.GetFloat("XSPEED"), 3);
        Assert.Equal(1f, PlayerPrefs.GetFloat("YSPEED"), 3);

        Input.SetAxis("Horizontal", 0f);
        StartMatch();
        // Mouse x of 10 turns the body by 23 degrees, which is 10 times the saved 2.3. Mouse y of
        // -10 with Y speed 1 pitches the camera down by 10 degrees.
        Commands.Run("action Movement/Mouse 10 -10");
        Wait(0.02f);
        Assert.Equal(23f, Find("Player").transform.eulerAngles.y, 2);
        Assert.Equal(10f, Find("Main Camera").transform.localEulerAngles.x, 2);
    }

    [Fact]
    public void OptionSliderMovesOnlyWhileItsButtonIsSelected()
    {
        Load("Options");
        Wait(0.1f);
        Input.SetAxis("Horizontal", 1f);
        Wait(0.2f);
        // No button is selected yet, so the music slider stays at 0.
        Assert.Equal(0f, Value("MusicSlider"));
        Commands.Run("select MusicButton");
        Wait(0.2f);
        Assert.Equal(0.1f, Value("MusicSlider"), 3);
        // Only the slider of the selected button moves; the sound slider stays at 0.
        Assert.Equal(0f, Value("SoundSlider"));
        Commands.Run("select BrightnessButton");
        Wait(0.2f);
        Assert.Equal(0.1f, Value("BrightnessSlider"), 3);
        // An input of -0.5 leaves the slider at 0.1, while full -1 input takes it to 0 within one
        // step.
        Input.SetAxis("Horizontal", -0.5f);
        Wait(0.1f);
        Assert.Equal(0.1f, Value("BrightnessSlider"), 3);
        Input.SetAxis("Horizontal", -1f);
        Wait(0.02f);
        Assert.Equal(0f, Value("BrightnessSlider"));
    }

    [Fact]
    public void ToggleFlipsThePanelAndItsDisabledEventFires()
    {
        Load("Options");
        Wait(0.1f);
        Commands.Run("click ToggleButton");
        Assert.False(Find("DropDownPanel").activeSelf);
        // The first click hides the panel and plays PanelClosed. The second shows it again and
        // adds no sound.
        Assert.Equal(new[] { "PanelClosed" }, Engine.sounds);
        Commands.Run("click ToggleButton");
        Assert.True(Find("DropDownPanel").activeSelf);
        Assert.Single(Engine.sounds);
    }
}
