using UnityEngine;

/// <summary>
/// Options screen: when its button is pressed, saves the look sensitivities of the two sliders
/// under the XSPEED and YSPEED keys that RightStick reads, and hands them to a RightStick where
/// one is given.
/// </summary>
public class SensitivitySave : MonoBehaviour
{
    public SliderMover sliderMover;
    public SliderMover2 sliderMover2;
    public RightStick rightStick;

    public void Save()
    {
        PlayerPrefs.SetFloat("XSPEED", sliderMover.XSpeed());
        PlayerPrefs.SetFloat("YSPEED", sliderMover2.YSpeed());
        PlayerPrefs.Save();
        if (rightStick != null)
        {
            rightStick.SetSensitivity(sliderMover.XSpeed(), sliderMover2.YSpeed());
        }
    }
}
