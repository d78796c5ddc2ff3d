// The Options scene as the scene file wires it: the two sensitivity sliders with their handles
// and the button that saves them, the three option sliders with their tagged buttons, the
// drop-down panel with its toggle, and the event system.
using System;
using System.Linq;
using BrivivikMenuController;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The cast works only because RectTransform is among the components, so the object's transform
    /// is a RectTransform; each slider is 200 by 20.
    /// </summary>
    static Slider Slider(string name, Transform parent)
    {
        Slider slider = Make(name, parent, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
        ((RectTransform)slider.transform).sizeDelta = new Vector2(200, 20);
        return slider;
    }

    /// <summary>
    /// A 20 by 20 button; the tag distinguishes the three option controllers' buttons.
    /// </summary>
    static Button OptionButton(string name, Transform parent, string tag = "Untagged")
    {
        Button button = Make(name, parent, typeof(RectTransform), typeof(Button)).GetComponent<Button>();
        button.tag = tag;
        ((RectTransform)button.transform).sizeDelta = new Vector2(20, 20);
        return button;
    }

    static void OptionsScene()
    {
        Begin();
        MainCamera();
        EventSystem eventSystem = Add<EventSystem>("EventSystem");
        Transform ui = Make("Canvas", null, typeof(RectTransform)).transform;

        // Each sensitivity slider's handle is a button parented under that slider, not under the
        // canvas.
        SliderMover xMover = Add<SliderMover>("XSensitivity", ui);
        xMover.slider = Slider("XSlider", ui);
        xMover.sliderButton = OptionButton("XHandle", xMover.slider.transform);
        SliderMover2 yMover = Add<SliderMover2>("YSensitivity", ui);
        yMover.slider = Slider("YSlider", ui);
        yMover.sliderButton = OptionButton("YHandle", yMover.slider.transform);
        // SaveButton's click calls Save on the component wired to both movers.
        SensitivitySave save = Add<SensitivitySave>("Sensitivity", ui);
        save.sliderMover = xMover;
        save.sliderMover2 = yMover;
        OptionButton("SaveButton", ui).onClick.AddListener(save.Save);

        // Music, sound and brightness each pair a tagged button with a slider and share the one
        // EventSystem; the tags run OptionButton, OptionButton2, OptionButton3.
        SliderController music = Add<SliderController>("MusicVolume", ui);
        music.controllerButton = OptionButton("MusicButton", ui, "OptionButton");
        music.controllerSlider = Slider("MusicSlider", ui);
        music.eventSystem = eventSystem;
        SliderController2 sound = Add<SliderController2>("SoundVolume", ui);
        sound.controllerButton = OptionButton("SoundButton", ui, "OptionButton2");
        sound.controllerSlider = Slider("SoundSlider", ui);
        sound.eventSystem = eventSystem;
        SliderController3 brightness = Add<SliderController3>("Brightness", ui);
        brightness.controllerButton = OptionButton("BrightnessButton", ui, "OptionButton3");
        brightness.controllerSlider = Slider("BrightnessSlider", ui);
        brightness.eventSystem = eventSystem;

        // The panel is Shown, so show lists it while active; a fresh UnityEvent replaces the
        // component's OnDisabledEvent, then it gets closeSound.Play as a listener.
        GameObject dropDown = Shown("DropDownPanel", ui, typeof(RectTransform), typeof(OnGameobjectDisabled));
        AudioSource closeSound = Add<AudioSource>("CloseSound");
        closeSound.clip = new AudioClip("PanelClosed");
        dropDown.GetComponent<OnGameobjectDisabled>().OnDisabledEvent = new UnityEngine.Events.UnityEvent();
        dropDown.GetComponent<OnGameobjectDisabled>().OnDisabledEvent.AddListener(closeSound.Play);
        GameObject menu = Make("GameMenu", null, typeof(GameMenuController));
        TogglePanel toggle = Add<TogglePanel>("Toggle", ui);
        toggle.currentButton = OptionButton("ToggleButton", ui);
        toggle.gameMenuController = menu;
        // dropDownPanelObj is non-public, so it is set through SetField; the toggle button's click
        // runs the toggle's drop-down handler.
        SetField(toggle, "dropDownPanelObj", dropDown);
        toggle.currentButton.onClick.AddListener(toggle.Button_ToggleDropDownPanel);
        // Selecting the X handle first makes show print "selected: XHandle" right after the scene
        // loads.
        eventSystem.SetSelectedGameObject(xMover.sliderButton.gameObject);

        Slider[] sliders = { xMover.slider, yMover.slider, music.controllerSlider, sound.controllerSlider, brightness.controllerSlider };
        // Prints all five sliders' current values with two decimals, for example "XSlider 0.50".
        details = () => new[] { string.Join(", ", sliders.Select(s => s.name + " " + s.value.ToString("F2"))) };
    }
}
