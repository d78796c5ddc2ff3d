/*
 * Moves a UI slider with the raw horizontal axis whenever the selected UI object in the
 * EventSystem is tagged OptionButton3.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SliderController3 : MonoBehaviour
{

    public Button controllerButton;
    public Slider controllerSlider;
    public EventSystem eventSystem;

    GameObject selectedObj;

    float horizon;

    void Start()
    {

    }

    private void Update()
    {
        horizon = Input.GetAxisRaw("Horizontal");
        if (eventSystem.currentSelectedGameObject == null)
        {
            return;
        }
        selectedObj = eventSystem.currentSelectedGameObject.gameObject;
        if (selectedObj.tag == "OptionButton3")
        {
            if (horizon > 0 && controllerSlider.value < 1f)
            {
                // Each frame adds axis/100, so a half press of 0.5 adds 0.005 per frame.
                controllerSlider.value += horizon / 100f;
            }
            // The -0.8 threshold ignores light left presses, while a harder press resets the value
            // to 0.
            if (horizon < -0.8f && controllerSlider.value > 0f)
            {
                controllerSlider.value = 0f;
            }
        }
    }
}
