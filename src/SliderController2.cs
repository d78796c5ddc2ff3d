/*
 * Drives a UI slider from the raw horizontal axis, but only while the EventSystem's current
 * selection is tagged OptionButton2.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SliderController2 : MonoBehaviour
{

    public Button controllerButton;
    public Slider controllerSlider;
    public EventSystem eventSystem;

    GameObject selectedObj;

    float horizon;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        horizon = Input.GetAxisRaw("Horizontal");
        if (eventSystem.currentSelectedGameObject == null)
        {
            // With no selection there is nothing to read a tag from, so the frame is skipped.
            return;
        }
        selectedObj = eventSystem.currentSelectedGameObject.gameObject;
        if (selectedObj.tag == "OptionButton2")
        {
            if (horizon > 0 && controllerSlider.value < 1f)
            {
                controllerSlider.value += horizon / 100f;
            }
            if (horizon < -0.8f && controllerSlider.value > 0f)
            {
                // Leftward input beyond -0.8 zeroes the slider outright instead of stepping it
                // down.
                controllerSlider.value = 0f;
            }
        }
    }
}
