/*
 * Checks the two leaderboards against runs saved in PlayerPrefs. SaveRuns writes these under
 * Leaderboard_Count and the numbered Leaderboard_Time_ and Leaderboard_Treasure_ keys before each
 * board starts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LeaderboardTests : EngineTest
{
    static void SaveRuns(params (float time, int treasure)[] runs)
    {
        for (int i = 0; i < runs.Length; i++)
        {
            PlayerPrefs.SetFloat("Leaderboard_Time_" + i, runs[i].time);
            PlayerPrefs.SetInt("Leaderboard_Treasure_" + i, runs[i].treasure);
        }
        PlayerPrefs.SetInt("Leaderboard_Count", runs.Length);
    }

    [Fact]
    public void BoardRecordsSortsAndSavesRuns()
    {
        SaveRuns((30f, 3), (12f, 3), (0f, 9), (50f, 10));
        TresureLeaderboard2 board = Scenes.Board(null);
        Wait(1f);
        // The run of time 0 is not kept. Time mode lists 12, 30 and 50; the new run brings the
        // count to 4, not 5; and Score mode lists 10, 5, 3, 3 without the 9.
        Assert.Equal(new[] { "12.00 sec", "30.00 sec", "50.00 sec", "---" }, board.rankTexts.Take(4).Select(t => t.text));
        Assert.Equal("---", board.treasureTexts[9].text);
        Assert.Equal("Mode: Time", board.modeText.text);

        board.StartRun(0);
        Wait(2f);
        board.EndRun(0, 5);
        Assert.Equal("2.00 sec", board.rankTexts[0].text);
        Assert.Equal(4, PlayerPrefs.GetInt("Leaderboard_Count"));
        // An EndRun with no new StartRun adds no second run.
        board.EndRun(0, 5);
        Assert.Equal(4, PlayerPrefs.GetInt("Leaderboard_Count"));

        Input.SetAxis("D_PAD", 1f);
        Wait(0.1f);
        Assert.Equal("Mode: Score", board.modeText.text);
        Assert.Equal(new[] { "10", "5", "3", "3" }, board.treasureTexts.Take(4).Select(t => t.text));
        Assert.True(board.rightImage.activeSelf);
        Assert.False(board.leftImage.activeSelf);
        Assert.Equal(new[] { "Switch" }, Engine.sounds);
        // Holding the D-pad for another 0.5 s switches the mode no more, so only one Switch sound
        // is recorded.
        Wait(0.5f);
        Assert.Single(Engine.sounds);
    }

    [Fact]
    public void OlderBoardKeepsTheTenFastestOfTheSameKeys()
    {
        SaveRuns(Enumerable.Range(1, 12).Select(i => (i * 10f, i)).ToArray());
        TreasureLeaderboard board = Scenes.Add<TreasureLeaderboard>("OldBoard");
        board.rankTexts = Enumerable.Range(0, 10).Select(i => Scenes.Add<TMPro.TextMeshProUGUI>("T" + i)).ToArray();
        board.treasureTexts = Enumerable.Range(0, 10).Select(i => Scenes.Add<TMPro.TextMeshProUGUI>("N" + i)).ToArray();
        Wait(1f);
        board.StartRun(1);
        Wait(5f);
        // Times 10 to 120 plus the new 5 s run sort to 5, 10, …, 90 for the ten kept. So 100, 110
        // and 120 drop out, and the count stays 10.
        board.EndRun(1, 4);
        Assert.Equal(10, PlayerPrefs.GetInt("Leaderboard_Count"));
        Assert.Equal("5.00 sec", board.rankTexts[0].text);
        Assert.Equal("90.00 sec", board.rankTexts[9].text);
    }
}
