/*
 * Shows the same stored board as TreasureLeaderboard, under the same PlayerPrefs keys, in two
 * orders. The in-memory list keeps every record, unsorted and uncapped. UpdateLeaderboardUI sorts
 * a copy by time or by score and shows the first ten. The D-pad switches the mode in Update, and
 * the left or right image marks the active mode.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class TresureLeaderboard2 : MonoBehaviour
{
    [Header("タイムを表示するTextMeshPro（上位10件）")]
    public TextMeshProUGUI[] rankTexts;

    [Header("宝箱数を表示するTextMeshPro（上位10件）")]
    public TextMeshProUGUI[] treasureTexts;

    [Header("現在のモード表示（例：TIME / SCORE）")]
    public TextMeshProUGUI modeText;

    public AudioClip buttonSound;

    public GameObject leftImage;
    public GameObject rightImage;

    AudioSource audioSource;

    List<Record> records = new List<Record>();
    Dictionary<int, float> teamStartTimes = new Dictionary<int, float>();

    private SortMode currentMode = SortMode.Time;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        LoadResults();
        UpdateLeaderboardUI();
    }

    void Update()
    {
        // "D_PAD" is an axis from Unity's legacy Input Manager. A value past 0.5 in either
        // direction picks a mode, and values in between leave the mode unchanged.
        float dPad = Input.GetAxisRaw("D_PAD");
        if (dPad > 0.5f)
        {
            SwitchMode(SortMode.Score);
        }
        else if (dPad < -0.5f)
        {
            SwitchMode(SortMode.Time);
        }

        // The images are set every frame, not only when the mode switches.
        if (currentMode == SortMode.Score)
        {
            leftImage.SetActive(false);
            rightImage.SetActive(true);
        }

        if (currentMode == SortMode.Time)
        {
            leftImage.SetActive(true);
            rightImage.SetActive(false);
        }
    }

    void SwitchMode(SortMode newMode)
    {
        // Holding the D-pad calls this every frame, but the sound and redraw happen only when the
        // mode actually changes.
        if (currentMode != newMode)
        {
            audioSource.PlayOneShot(buttonSound);
            currentMode = newMode;
            UpdateLeaderboardUI();
        }
    }

    void LoadResults()
    {
        records.Clear();
        // Unlike TreasureLeaderboard, this load keeps every record with a positive time and does
        // not trim the list to ten.
        int count = PlayerPrefs.GetInt("Leaderboard_Count", 0);
        for (int i = 0; i < count; i++)
        {
            float time = PlayerPrefs.GetFloat($"Leaderboard_Time_{i}", 0);
            int treasure = PlayerPrefs.GetInt($"Leaderboard_Treasure_{i}", 0);
            if (time > 0)
                records.Add(new Record { time = time, treasureCount = treasure });
        }
    }

    public void StartRun(int teamId)
    {
        if (!teamStartTimes.ContainsKey(teamId))
            teamStartTimes[teamId] = Time.time;
    }

    public void EndRun(int teamId, int treasureCount)
    {
        if (teamStartTimes.ContainsKey(teamId))
        {
            float elapsed = Time.time - teamStartTimes[teamId];
            teamStartTimes.Remove(teamId);
            // Records are added without sorting or trimming, so the saved list grows with every
            // finished run.
            records.Add(new Record { time = elapsed, treasureCount = treasureCount });

            SaveResults();
            UpdateLeaderboardUI();
        }
    }

    void UpdateLeaderboardUI()
    {
        // Sorting a copy leaves records in insertion order for SaveResults.
        List<Record> sorted = new List<Record>(records);

        if (currentMode == SortMode.Time)
        {
            sorted = sorted
                .OrderBy(r => r.time)
                .Take(10)
                .ToList();

            modeText.text = "Mode: Time";
        }
        else
        {
            // Score is treasures times 1000 minus seconds times 10. Three chests in 50 seconds
            // score 3000 - 500 = 2500, which outranks two chests in 10 seconds at 2000 - 100 =
            // 1900.
            sorted = sorted
                .OrderByDescending(r => (r.treasureCount * 1000f) - (r.time * 10f))
                .Take(10)
                .ToList();

            modeText.text = "Mode: Score";
        }

        for (int i = 0; i < rankTexts.Length; i++)
        {
            if (i < sorted.Count)
            {
                rankTexts[i].text = $"{sorted[i].time:F2} sec";
                treasureTexts[i].text = $"{sorted[i].treasureCount}";
            }
            else
            {
                rankTexts[i].text = "---";
                treasureTexts[i].text = "---";
            }
        }
    }

    public void SaveResults()
    {
        for (int i = 0; i < records.Count; i++)
        {
            PlayerPrefs.SetFloat($"Leaderboard_Time_{i}", records[i].time);
            PlayerPrefs.SetInt($"Leaderboard_Treasure_{i}", records[i].treasureCount);
        }
        PlayerPrefs.SetInt("Leaderboard_Count", records.Count);
        PlayerPrefs.Save();
    }

    private class Record
    {
        public float time;
        public int treasureCount;
    }

    private enum SortMode { Time, Score }
}
