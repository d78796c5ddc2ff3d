/*
 * Runs one treasure-count match and the screens around it. Before the start, the D-pad picks a
 * starting count from 3 to 10, and confirm calls GameBegin 3 s later, which gives both sides that
 * count and enables the player and the masters. EnemyDeath and FriendDeath move treasure between
 * the sides, tripled during a 20 s dark phase that starts on every fourth enemy kill; a side
 * reaching 0 calls BattleEnd. EndA then shows the ranking after 5 s, confirm opens the icon panel,
 * and a further confirm loads the title or ending scene. All button input shares the buttonOnce
 * lock, which ButtonDelay clears.
 */
using Assets.Scripts.FriendBrain;
using System.Collections;
using GameBuilders.FPSBuilder.Core.Inventory;
using GameBuilders.FPSBuilder.Core.Weapons;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public GameObject player;
    public GameObject deadText;
    public GameObject weaponManager;
    public AmmoType ammoType;
    public GameObject normalFog;
    public GameObject darkFog;
    public GameObject normalLight;
    public GameObject darkLight;
    public AudioClip darkSound;
    public GameObject bgm1;
    public GameObject bgm2;
    public GameObject enemyTreasureNumberText;
    public GameObject playerTreasureNumberText;
    public AudioClip countSound1;
    public AudioClip countSound2;

    public GameObject battleEndText;
    public GameObject enemyWinText;
    public GameObject playerWinText;
    public GameObject enemyWinMusic;
    public GameObject playerWinMusic;
    public GameObject enemyMaster;
    public GameObject golem;
    public GameObject friendMaster;
    public GameObject treasureBoard;
    public GameObject rankPanel;
    public GameObject subCamera;
    public AudioClip buttonSound;
    public AudioClip hpUPSound;
    /// <summary>
    /// Static, so the value outlives this scene; Awake loads it from PlayerPrefs, HPMaxUP raises
    /// it, and Save writes it back only from EndA.
    /// </summary>
    public static float HPMax;
    public GameObject startPanel;
    public GameObject leftImage;
    public GameObject rightImage;
    public GameObject startTreasureNumberText;
    /// <summary>
    /// Starting treasure for both sides, kept between 3 and 10 by the D-pad checks in Update.
    /// </summary>
    int startTreasureNumber = 3;
    public AudioClip buttonSound2;
    public GameObject iconPanel;

    public GameObject controller1;
    public GameObject controller2;
    /// <summary>
    /// Chooses which of controller1 and controller2 is shown; joystick button 8 toggles it.
    /// </summary>
    bool control1;

    IconCollectionManager iconM;
    bool iconPanelOn;
    bool gameStart;
    /// <summary>
    /// Debounce lock shared by every button handler in Update; a press sets it and a later
    /// ButtonDelay call clears it.
    /// </summary>
    bool buttonOnce;
    //ランキング時の２D背景カメラ
    AudioListener subL;
    //ランキングスクリプト
    TresureLeaderboard2 treasureB;
    /// <summary>
    /// True while the ranking panel is shown, during which Update only listens for confirm.
    /// </summary>
    bool timeCanvasOn = false;
    /// <summary>
    /// ランキングを表示中はtrueになり，その時に決定ボタンを押すと
    /// タイトルシーンに戻る。
    /// </summary>
    bool inEnd;

    private int enemyTreasureNumber;
    private int playerTreasureNumber;
    private AudioSource audioSource;

    int enemyDeathCount;
    int friendDeathCount;

    bool inDark;
    WeaponManager weaponM;
    GameObject[] spawnPoint;

    /// <summary>
    /// Set by ToEnd1; makes the icon panel's confirm load EndingA instead of Title.
    /// </summary>
    bool toEnding;
    public IconCollectionManager iconManager;

    /// <summary>
    /// Limits TryUnlockIcon to one icon per match; GameBegin resets it through StartSession.
    /// </summary>
    private bool sessionIconObtained = false;
    private void Awake()
    {
        Cursor.visible = false;
        controller1.SetActive(true);
        controller2.SetActive(false);
        iconManager.LoadIcons();
        iconPanel.SetActive(false);
        enemyMaster.SetActive(false);
        golem.SetActive(false);
        friendMaster.SetActive(false);
        rankPanel.SetActive(false);
        player.SetActive(false);
        startPanel.SetActive(true);
        // Without a saved value, max HP starts at 30.
        if (PlayerPrefs.HasKey("HPMax"))
        {
            HPMax = PlayerPrefs.GetFloat("HPMax");
        }
        else
        {
            HPMax = 30f;
        }
        subL = subCamera.GetComponent<AudioListener>();
        treasureB = treasureBoard.GetComponent<TresureLeaderboard2>();
        playerWinMusic.SetActive(false);
        enemyWinMusic.SetActive(false);
        playerWinText.SetActive(false);
        enemyWinText.SetActive(false);
        battleEndText.SetActive(false);
        audioSource = GetComponent<AudioSource>();
        normalFog.SetActive(true);
        darkFog.SetActive(false);
        normalLight.SetActive(true);
        darkLight.SetActive(false);
        bgm1.SetActive(true);
        bgm2.SetActive(false);
        weaponM = weaponManager.GetComponent<WeaponManager>();
        deadText.SetActive(false);
        // Spawn points are collected once here, so Respawn uses only ESpawn objects present at
        // Awake and needs at least one of them.
        spawnPoint = GameObject.FindGameObjectsWithTag("ESpawn");
    }
    private void Update()
    {
        //REアップロード対策（１４秒でタイトルに戻る）
        if (taikenbanCounter < 14f && gameStart)
        {
            // Counts only after GameBegin and keeps counting through the end screens; at 14 s the
            // Title scene loads, whatever screen is showing.
            taikenbanCounter += Time.deltaTime;
        }
        else if (gameStart && taikenbanCounter >= 14f)
        {
            taikenbanCounter = 0f;
            SceneManager.LoadScene("Title");
        }
        if (timeCanvasOn)
        {
            if (Input.GetKeyDown(KeyCode.Joystick1Button0) && !buttonOnce)
            {
                buttonOnce = true;
                audioSource.PlayOneShot(buttonSound);
                // ToIcon swaps the ranking for the icon panel 2 s after confirm, and the lock
                // holds 0.2 s longer, so a press in that gap is ignored.
                Invoke("ToIcon", 2f);
                Invoke("ButtonDelay", 2.2f);
            }
            // While the ranking is shown, nothing else in Update runs.
            return;
        }
        // The panel stays open after this press; the scene change 2 s later ends it.
        if (iconPanelOn && Input.GetKeyDown(KeyCode.Joystick1Button0) && !buttonOnce)
        {
            buttonOnce = true;
            audioSource.PlayOneShot(buttonSound);
            if (!toEnding)
            {
                Invoke("ToTitle", 2f);
            }
            else
            {
                Invoke("ToEnd2", 2f);
            }
            Invoke("ButtonDelay", 2.2f);
        }

        if (!gameStart)
        {
            // The arrow images show which way the count can still move: only right at 3, only left
            // at 10, and both in between.
            if (startTreasureNumber == 3)
            {
                leftImage.SetActive(false);
                rightImage.SetActive(true);
            }
            if (startTreasureNumber > 3 && startTreasureNumber < 10)
            {
                leftImage.SetActive(true);
                rightImage.SetActive(true);
            }
            if (startTreasureNumber == 10)
            {
                leftImage.SetActive(true);
                rightImage.SetActive(false);
            }

            // A held D-pad repeats each time ButtonDelay releases the lock at 0.8 s; from 5,
            // holding right for one second gives 6 and then 7.
            if (Input.GetAxis("D_PAD") < 0 && startTreasureNumber > 3 && !buttonOnce)
            {
                buttonOnce = true;
                audioSource.PlayOneShot(buttonSound2);
                startTreasureNumber--;
                Invoke("ButtonDelay", 0.8f);
            }
            if (Input.GetAxis("D_PAD") > 0 && startTreasureNumber < 10 && !buttonOnce)
            {
                buttonOnce = true;
                audioSource.PlayOneShot(buttonSound2);
                startTreasureNumber++;
                Invoke("ButtonDelay", 0.8f);
            }
            // The count text is rewritten every frame until the match starts.
            startTreasureNumberText.GetComponent<TextMeshProUGUI>().text = startTreasureNumber.ToString();
            if (Input.GetKeyDown(KeyCode.Joystick1Button0) && !buttonOnce)
            {
                buttonOnce = true;
                audioSource.PlayOneShot(buttonSound);
                // The match starts 3 s after confirm. buttonOnce clears after 0.6 s, so presses in
                // that window can schedule GameBegin again; only the first GameBegin starts it.
                Invoke("GameBegin", 3f);
                Invoke("ButtonDelay", 0.6f);
            }
        }

        if (!control1)
        {
            controller1.SetActive(true);
            controller2.SetActive(false);
        }
        else
        {
            controller1.SetActive(false);
            controller2.SetActive(true);
        }

        // The first check sets buttonOnce, so the second check fails on the same frame and one
        // press flips control1 only once.
        if (Input.GetKeyDown(KeyCode.Joystick1Button8) && !buttonOnce && control1 == false)
        {
            buttonOnce = true;
            control1 = true;
            Invoke("ButtonDelay", 0.8f);
        }
        if (Input.GetKeyDown(KeyCode.Joystick1Button8) && !buttonOnce && control1 == true)
        {
            buttonOnce = true;
            control1 = false;
            Invoke("ButtonDelay", 0.8f);
        }
            if (inEnd)
        {
            // After BattleEnd, the dark check and the per-frame count refresh stop, while the
            // end-screen input above keeps working.
            return;
        }



        // The 4th kill starts the dark phase; EnemyDeath does not count kills while it is dark, so
        // the count is still 4 when it ends, and lastDarkTriggerCount prevents a second start
        // until the 8th kill.
        if (!inDark && enemyDeathCount % 4 == 0 && enemyDeathCount != 0 && enemyDeathCount != lastDarkTriggerCount)
        {
            inDark = true;
            lastDarkTriggerCount = enemyDeathCount; // ← 発動した回を記録
            audioSource.PlayOneShot(darkSound);
            normalFog.SetActive(false);
            darkFog.SetActive(true);
            normalLight.SetActive(false);
            darkLight.SetActive(true);
            bgm1.SetActive(false);
            bgm2.SetActive(true);
            // Dark restores the fog, light and music after 20 s and then clears inDark.
            StartCoroutine(Dark());
        }
        enemyTreasureNumberText.GetComponent<TextMeshProUGUI>().text = enemyTreasureNumber.ToString();
        playerTreasureNumberText.GetComponent<TextMeshProUGUI>().text = playerTreasureNumber.ToString();
    }

    public void TryUnlockIcon()
    {
        // At most one icon is granted per match, and none once every icon is owned.
        if (sessionIconObtained) return;

        var available = iconManager.GetAvailableIcons();
        if (available.Count == 0) return;

        // About a 63 percent chance, with each available icon equally likely.
        if (Random.value <= 0.63f)
        {
            int chosenID = available[Random.Range(0, available.Count)];
            iconManager.ObtainIcon(chosenID);
            sessionIconObtained = true;
        }
    }

    public void StartSession()
    {
        sessionIconObtained = false;
    }

    //暗闇から少し抜け、ほの暗いフィールドになる
    IEnumerator Dark()
    {
        yield return new WaitForSeconds(20);
        normalFog.SetActive(true);
        darkFog.SetActive(false);
        normalLight.SetActive(true);
        darkLight.SetActive(false);
        bgm1.SetActive(true);
        bgm2.SetActive(false);
        inDark = false;
    }

    public void EnemyDeath()
    {
        // Normal kills move one treasure and count toward the next dark phase; kills during the
        // dark phase move three, with no count sound and no count.
        if (!inDark)
        {
            audioSource.PlayOneShot(countSound1);
            enemyDeathCount++;
            playerTreasureNumberText.GetComponent<Animator>().SetTrigger("Get");
            enemyTreasureNumber--;
            playerTreasureNumber++;
            if (enemyTreasureNumber <= 0)
            {
                enemyTreasureNumber = 0;
                BattleEnd();
            }
            enemyTreasureNumberText.GetComponent<TextMeshProUGUI>().text = enemyTreasureNumber.ToString();
            playerTreasureNumberText.GetComponent<TextMeshProUGUI>().text = playerTreasureNumber.ToString();
        }
        else
        {
            playerTreasureNumberText.GetComponent<Animator>().SetTrigger("Get");
            enemyTreasureNumber -= 3;
            playerTreasureNumber += 3;
            // Counts are clamped before ending; for example, 2 enemy treasures lose 3 in the dark,
            // reach -1, and are shown as 0.
            if (enemyTreasureNumber <= 0)
            {
                enemyTreasureNumber = 0;
                BattleEnd();
            }
            enemyTreasureNumberText.GetComponent<TextMeshProUGUI>().text = enemyTreasureNumber.ToString();
            playerTreasureNumberText.GetComponent<TextMeshProUGUI>().text = playerTreasureNumber.ToString();
        }
    }
    public void FriendDeath()
    {
        audioSource.PlayOneShot(countSound2);
        // Friend deaths are counted and play their sound in both phases, unlike enemy kills.
        friendDeathCount++;

        enemyTreasureNumberText.GetComponent<Animator>().SetTrigger("Get");
        if (!inDark)
        {
            enemyTreasureNumber++;
            playerTreasureNumber--;
        }
        else
        {
            enemyTreasureNumber += 3;
            playerTreasureNumber -= 3;
        }
        // Only the player's count is checked here, since only that count can drop.
        if (playerTreasureNumber <= 0)
        {
            playerTreasureNumber = 0;
            BattleEnd();
        }
        enemyTreasureNumberText.GetComponent<TextMeshProUGUI>().text = enemyTreasureNumber.ToString();
        playerTreasureNumberText.GetComponent<TextMeshProUGUI>().text = playerTreasureNumber.ToString();
    }

    public void ToEnd1()
    {
        toEnding = true;
    }
    void ToEnd2()
    {
        SceneManager.LoadScene("EndingA");
    }

    public void DeadFont()
    {
        deadText.SetActive(true);
        Invoke("DeadD", 3f);
    }
    void ButtonDelay()
    {
        buttonOnce = false;
    }
    void DeadD()
    {
        deadText.SetActive(false);
    }

    public void Respawn()
    {
        weaponM.MaxAmmoPlus1(125);
        // The integer Range excludes its upper bound, so the index runs from 0 to Length minus 1.
        int spawnIndex = UnityEngine.Random.Range(0, spawnPoint.Length);
        player.transform.position = spawnPoint[spawnIndex].transform.position + new Vector3(0f, 0.7f, 0f);
        Camera.main.clearFlags = CameraClearFlags.Skybox;
        Camera.main.cullingMask = LayerMask.NameToLayer("Everything");
    }
    int lastDarkTriggerCount = 0;

    void BattleEnd()
    {
        // inEnd makes the end sequence run only once, even though each later death still calls
        // BattleEnd.
        if (!inEnd)
        {
            inEnd = true;
            // A dark phase still running would bring the battle music and light back later.
            StopAllCoroutines();
            enemyMaster.SetActive(false);
            golem.SetActive(false);
            bgm1.SetActive(false);
            bgm2.SetActive(false);
            friendMaster.SetActive(false);
            battleEndText.SetActive(true);
            // Only a player win runs the icon draw and records the run result with the starting
            // count.
            if (enemyTreasureNumber <= 0)
            {
                TryUnlockIcon(); // アイコン抽選実行
                treasureB.EndRun(0, startTreasureNumber);
                playerWinMusic.SetActive(true);
                enemyWinMusic.SetActive(false);
                playerWinText.SetActive(true);
                enemyWinText.SetActive(false);
                // EndA follows 5 s later for both outcomes.
                Invoke("EndA", 5f);
            }
            if (playerTreasureNumber <= 0)
            {
                playerWinMusic.SetActive(false);
                enemyWinMusic.SetActive(true);
                playerWinText.SetActive(false);
                enemyWinText.SetActive(true);
                Invoke("EndA", 5f);
            }
        }

    }

    void EndA()
    {
        // The timeCanvasOn check stops a second scheduled EndA from saving and switching screens
        // again.
        if (!timeCanvasOn)
        {
            timeCanvasOn = true;
            Save();                   // ← 最大HPを保存する
            treasureB.SaveResults();
            battleEndText.SetActive(false);
            playerWinText.SetActive(false);
            enemyWinText.SetActive(false);
            rankPanel.SetActive(true);
            player.SetActive(false);
            // The sub-camera listener takes over while the player object is hidden, the reverse of
            // what GameBegin does.
            subL.enabled = true;
        }

    }
    public void HPMaxUP()
    {
        // Each call adds 1, up to 55; from the default of 30, that takes 25 calls.
        if (HPMax < 55f)
        {
            audioSource.PlayOneShot(hpUPSound);
            HPMax = HPMax + 1f;
        }
    }
    void Save()
    {
        PlayerPrefs.SetFloat("HPMax", HPMax);
    }

    void ToTitle()
    {
        //タイトルシーン読み込み
        SceneManager.LoadScene("Title");
    }
    void GameBegin()
    {
        // Only the first scheduled call starts the match.
        if (gameStart) return;
        StartSession(); // ← アイコン取得のセッション開始
        enemyTreasureNumber = startTreasureNumber;
        playerTreasureNumber = startTreasureNumber;
        enemyTreasureNumberText.GetComponent<TextMeshProUGUI>().text = enemyTreasureNumber.ToString();
        playerTreasureNumberText.GetComponent<TextMeshProUGUI>().text = playerTreasureNumber.ToString();
        //バトル開始時に挑戦回数を記録
        treasureB.StartRun(0);

        startPanel.SetActive(false);
        player.SetActive(true);
        subL.enabled = false;
        enemyMaster.SetActive(true);
        friendMaster.SetActive(true);
        golem.SetActive(true);
        gameStart = true;
    }
    void ToIcon()
    {
        rankPanel.SetActive(false);
        // Clearing timeCanvasOn lets Update reach the icon panel check on later frames.
        timeCanvasOn = false;
        iconPanelOn = true;
        iconPanel.SetActive(true);
    }
    /// <summary>
    /// Seconds since GameBegin, read and reset only at the top of Update.
    /// </summary>
    float taikenbanCounter;
}
