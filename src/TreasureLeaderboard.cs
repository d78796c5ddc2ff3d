/*
 * Keeps a best-times board. Each team id is timed from StartRun to EndRun, and the result joins a
 * list kept sorted by ascending time and cut to ten entries. The list is then saved to PlayerPrefs
 * and shown in the paired text arrays. LoadResults restores the list at start and skips entries
 * whose stored time is not positive.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class TreasureLeaderboard : MonoBehaviour
{
    [Header("タイムを表示するTextMeshPro（上位10件）")]
    public TextMeshProUGUI[] rankTexts;

    [Header("宝箱数を表示するTextMeshPro（上位10件）")]
    public TextMeshProUGUI[] treasureTexts;

    List<Record> records = new List<Record>();
    Dictionary<int, float> teamStartTimes = new Dictionary<int, float>();

    void Start()
    {
        LoadResults();
    }

    void LoadResults()
    {
        records.Clear();
        int count = PlayerPrefs.GetInt("Leaderboard_Count", 0);
        for (int i = 0; i < count; i++)
        {
            float time = PlayerPrefs.GetFloat($"Leaderboard_Time_{i}", 0);
            int treasure = PlayerPrefs.GetInt($"Leaderboard_Treasure_{i}", 0);
            if (time > 0)
                records.Add(new Record { time = time, treasureCount = treasure });
        }

        records = records.OrderBy(r => r.time).Take(10).ToList();
        UpdateLeaderboardUI();
    }

    public void StartRun(int teamId)
    {
        // A second StartRun for a team that is already running keeps the first start time.
        if (!teamStartTimes.ContainsKey(teamId))
            teamStartTimes[teamId] = Time.time;
    }

    public void EndRun(int teamId, int treasureCount)
    {
        // A team with no pending start is ignored. The team is removed afterwards, so the same id
        // can be timed again. For example, a start at 12.5 and an end at 95.25 give 82.75, shown
        // as "82.75 sec".
        if (teamStartTimes.ContainsKey(teamId))
        {
            float elapsed = Time.time - teamStartTimes[teamId];
            teamStartTimes.Remove(teamId);

            // ランキングに追加
            records.Add(new Record { time = elapsed, treasureCount = treasureCount });

            // 並び替え＆上位10件のみ保存
            records = records.OrderBy(r => r.time).Take(10).ToList();

            SaveResults();
            UpdateLeaderboardUI();
        }
    }

    void UpdateLeaderboardUI()
    {
        // treasureTexts is indexed alongside rankTexts, so it needs at least as many entries.
        // Slots past the record count show "---".
        for (int i = 0; i < rankTexts.Length; i++)
        {
            if (i < records.Count)
            {
                rankTexts[i].text = $"{records[i].time:F2} sec";
                treasureTexts[i].text = $"{records[i].treasureCount}";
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
        // Writes indices from zero up to the count. Keys left from a longer earlier list stay, but
        // LoadResults never reads past the stored count.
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
}
