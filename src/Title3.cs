/*
 * Drives the title menu. The buttons load the Main or Options scene, or quit, after a short Invoke
 * delay while the click sound plays. Some buttons also set static flags that keep their values
 * through the scene change. Start hides the cursor, focuses the start button and adds a Select
 * trigger to each entry in buttons, so moving the selection plays buttonSound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class Title3 : MonoBehaviour
{
    public AudioClip button;
    public Button startButton;

    

    AudioSource audioSource;

    bool buttonOnce;
    /// <summary>
    /// These are static, so their values stay readable after another scene loads. Continue sets
    /// modeSelect, StrongGameBegin sets strongNewGame, and GameBegin clears both.
    /// </summary>
    public static bool modeSelect;
    public static bool strongNewGame;

    bool selected;
    public static bool effectState;

    public GameObject[] buttons;       // ボタンのリスト
    private int selectedIndex = 0;     // 現在選択中のボタン番号

    public AudioSource buttonSound;    // 音を鳴らすAudioSource

    void Start()
    {
       
       Cursor.visible = false;
       startButton.Select();
       audioSource = GetComponent<AudioSource>();
        

        foreach (GameObject btnObj in buttons)
        {
            var trigger = btnObj.AddComponent<EventTrigger>();
            var entry = new EventTrigger.Entry();

            entry.eventID = EventTriggerType.Select;
            entry.callback.AddListener((data) =>
            {
                PlayButtonSound();
            });

            trigger.triggers.Add(entry);
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        

        // Joystick button 3 deletes every PlayerPrefs key, including icons, leaderboard entries
        // and sensitivity. buttonOnce blocks a repeat until ButtonDelay runs one second later.
        if (Input.GetKeyDown(KeyCode.Joystick1Button3) && buttonOnce == false)
        {
            buttonOnce = true;
            audioSource.PlayOneShot(button);
            PlayerPrefs.DeleteAll();
            Invoke("ButtonDelay",1);
        }

    }

    void GameStart()
    {
        SceneManager.LoadScene("Main");
    }

    void End()
    {
        Application.Quit();
    }

    public void GameBegin ()
    {
        audioSource.PlayOneShot(button);
        
        modeSelect = false;
        strongNewGame = false;
        // "Main" loads three seconds after the click.
        Invoke("GameStart", 3);
    }
    public void StrongGameBegin()
    {
        audioSource.PlayOneShot(button);
        
        modeSelect = false;
        strongNewGame = true;
        Invoke("GameStart", 3);
    }

    public void Continue ()
    {
        audioSource.PlayOneShot(button);
        
        modeSelect = true;
        strongNewGame = false;
        Invoke("GameStart",3);
    }

    public void GameEnd ()
    {
        audioSource.PlayOneShot(button); 
        Invoke("End", 3);
    }
    
    public void OptionSetting()
    {
        audioSource.PlayOneShot(button); 

        Invoke("ToOption", 1);
    }

    void ToOption()
    {
        SceneManager.LoadScene("Options");
    }

    void ButtonDelay()
    {
        buttonOnce = false;
    }

  

    void PlayButtonSound()
    {
        if (buttonSound != null)
        {
            buttonSound.Play();
        }
    }

   
}
