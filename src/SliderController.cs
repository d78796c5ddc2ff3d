/*
 * Adjusts a UI slider from the raw horizontal axis, checked afresh every frame, while the
 * EventSystem's selected object carries the OptionButton tag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SliderController : MonoBehaviour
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
        Debug.Log(controllerSlider.value);
        horizon = Input.GetAxisRaw("Horizontal");
        if (eventSystem.currentSelectedGameObject == null)
        {
            return;
        }
        selectedObj = eventSystem.currentSelectedGameObject.gameObject;
        if (selectedObj.tag == "OptionButton")
        {
            if (horizon > 0 && controllerSlider.value < 1f)
            {
                // A full right press (axis 1) adds 0.01 per frame, so going from 0 to 1 takes
                // about 100 frames.
                controllerSlider.value += horizon / 100f;
            }
            // Left does not step down: past -0.8 it resets the value to 0 at once.
            if (horizon < -0.8f && controllerSlider.value > 0f)
            {
                Debug.Log("MINUS");
                controllerSlider.value = 0f;
            }
        }
    }
}
