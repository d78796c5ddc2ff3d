/*
 * Links a slider over the range 1 to 2.3 to a separate button whose x position represents the
 * value. Start places the button for defaultValue; Update moves it with horizontal input while it
 * is selected and converts its position back into the slider value, which XSpeed returns.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SliderMover : MonoBehaviour
{
    public Slider slider;
    public Button sliderButton;
    private RectTransform buttonRectTransform;

    private float moveSpeed = 150f;
    public float defaultValue = 1.5f;

    public static int controllerNumber;

    void Start()
    {
        buttonRectTransform = sliderButton.GetComponent<RectTransform>();

        slider.minValue = 1;
        slider.maxValue = 2.3f;
        slider.value = defaultValue;

        float sliderWidth = slider.GetComponent<RectTransform>().sizeDelta.x;
        float normalizedValue = (slider.value - slider.minValue) / (slider.maxValue - slider.minValue);
        Vector3 buttonPosition = buttonRectTransform.localPosition;
        // Maps the value to an x centred on the slider: with width 200 and default 1.5, normalized
        // is 0.5/1.3≈0.385, so x≈77-100=-23.
        buttonPosition.x = normalizedValue * sliderWidth - sliderWidth / 2f;
        buttonRectTransform.localPosition = buttonPosition;
    }

    void Update()
    {
        float horizontalInput = Input.GetAxis("Horizontal");

        if (EventSystem.current.currentSelectedGameObject == sliderButton.gameObject && horizontalInput != 0)
        {
            Vector3 buttonPosition = buttonRectTransform.localPosition;
            buttonPosition.x += horizontalInput * moveSpeed * Time.deltaTime;

            float sliderWidth = slider.GetComponent<RectTransform>().sizeDelta.x;
            buttonPosition.x = Mathf.Clamp(buttonPosition.x, (-sliderWidth / 2f), (sliderWidth / 2f));
            buttonRectTransform.localPosition = buttonPosition;

            float normalizedValue = (buttonPosition.x + sliderWidth / 2f) / sliderWidth;
            slider.value = normalizedValue * (slider.maxValue - slider.minValue) + slider.minValue;



            // Truncation gives 1 for any value below 2, and 2 from 2 to 2.3; the field is static,
            // so all instances share it.
            controllerNumber = (int)slider.value;

        }
    }
        public float XSpeed()
        {
            return slider.value;
        }
    }
