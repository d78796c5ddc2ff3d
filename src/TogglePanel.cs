/*
 * Toggles a drop-down panel on and off each time the button handler runs.
 */
using BrivivikMenuController;
using UnityEngine;
using UnityEngine.UI;

public class TogglePanel : MonoBehaviour
{
    [SerializeField] private GameObject dropDownPanelObj;
    public Button currentButton;
    public GameObject gameMenuController;

    private GameMenuController gameMenu;

    private void Start()
    {
        gameMenu = gameMenuController.GetComponent<BrivivikMenuController.GameMenuController>(); 
    }

    public void Button_ToggleDropDownPanel()
    {
       // activeSelf is the panel's own flag, so the toggle still flips correctly while a parent is
       // inactive.
       dropDownPanelObj.SetActive(!dropDownPanelObj.activeSelf);
    }
}
