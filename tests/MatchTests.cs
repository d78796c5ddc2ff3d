/*
 * Plays the Main scene's match from the start panel to its end screens. It covers choosing the
 * start treasure with the D-pad, the three-second start delay, treasure moving between the two
 * sides on kills and deaths, and the dark phase. It also covers wins, losses, the trial limit,
 * respawn, pickups, control panels and icons. Most cases begin with StartMatch, kill enemies or
 * friends through TakeDamage, and read counts from TextMeshProUGUI texts and visibility from
 * activeInHierarchy.
 */
using System.Linq;
using EnemyAI;
using GameBuilders.FPSBuilder.Core.Inventory;
using TMPro;
using UnityEngine;
using Xunit;

public class MatchTests : EngineTest
{
    static string Count(string text) { return Get<TextMeshProUGUI>(text).text; }

    static bool Shown(string name) { return Find(name).activeInHierarchy; }

    static void KillEnemies(int count)
    {
        // Only living spawned enemies are picked, so a later call skips those already dead, and
        // fewer than count die when fewer are alive.
        foreach (EnemyHealth enemy in Object.FindObjectsOfType<EnemyHealth>().Where(e => e.name == "Enemy(Clone)" && !e.dead).Take(count))
            enemy.TakeDamage(Vector3.zero, Vector3.zero, 100f, null, null);
    }

    [Fact]
    public void StartTreasureStepsWithinThreeToTen()
    {
        Load("Main");
        Input.SetAxis("D_PAD", -1f);
        Wait(1f);
        Assert.Equal("3", Count("StartTreasure"));
        Assert.False(Shown("LeftArrow"));
        Assert.True(Shown("RightArrow"));
        Input.SetAxis("D_PAD", 1f);
        Wait(10f);
        Assert.Equal("10", Count("StartTreasure"));
        Assert.False(Shown("RightArrow"));
        // Seven Step sounds are exactly the moves from 3 to 10, so pushing against either end
        // plays none.
        Assert.Equal(7, Engine.sounds.Count(s => s == "Step"));
    }

    [Fact]
    public void ConfirmStartsTheMatchThreeSecondsLater()
    {
        Load("Main");
        Wait(0.1f);
        Confirm(1f);
        // The confirms come 1 s apart, and the first one counts: 2.9 s after it the panel is still
        // up, and by 3.1 s the match has begun.
        Confirm(1.9f);
        Assert.True(Shown("StartPanel"));
        Assert.False(Shown("Player"));
        Wait(0.2f);
        Assert.False(Shown("StartPanel"));
        Assert.Equal("3", Count("EnemyTreasure"));
        Assert.Equal("3", Count("PlayerTreasure"));
        Assert.True(Shown("Player") && Shown("Golem") && Shown("EnemyMaster") && Shown("FriendMaster"));
        Wait(0.1f);
        Assert.Equal(3, Find("EnemySpawn").transform.childCount);
        Assert.Equal(3, Find("FriendSpawn").transform.childCount);

        // The second confirm does not start the match again.
        KillEnemies(1);
        Wait(1f);
        // One kill moves one treasure from the enemy side to the player, so 3 and 3 become 2 and
        // 4.
        Assert.Equal("2", Count("EnemyTreasure"));
        Assert.Equal("4", Count("PlayerTreasure"));
    }

    [Fact]
    public void GunKillsMoveTreasureAndFriendDeathsMoveItBack()
    {
        // One D-pad step raises the start treasure to 4 on each side.
        StartMatch(1);
        GameObject enemy = Find("Enemy(Clone)");
        Hold(enemy);
        enemy.transform.position = new Vector3(0, 0, 6);
        Commands.Run("action Weapons/Fire 1");
        // Fire is held through the Commands action. After 0.2 s the enemy has 1 health left, and
        // by 0.5 s it is dead.
        Wait(0.2f);
        Assert.Equal(1f, enemy.GetComponent<EnemyHealth>().health);
        Wait(0.3f);
        Assert.True(enemy.GetComponent<EnemyHealth>().dead);
        Assert.Equal("3", Count("EnemyTreasure"));
        Assert.Equal("5", Count("PlayerTreasure"));
        Commands.Run("action Weapons/Fire 0");
        Wait(3f);
        // 3 s after the kill the dead enemy is destroyed, and 0.1 s later its spawn has three
        // children again.
        Assert.True(enemy == null);
        Wait(0.1f);
        Assert.Equal(3, Find("EnemySpawn").transform.childCount);

        // A friend's death moves a treasure back, so 3 and 5 become 4 and 4.
        Find("Friend(Clone)").GetComponent<SimplePlayerHealth>().TakeDamage(Vector3.zero, Vector3.zero, 100f, null, null);
        Assert.Equal("4", Count("EnemyTreasure"));
        Assert.Equal("4", Count("PlayerTreasure"));
    }

    [Fact]
    public void FourthEnemyKillStartsTheDarkPhase()
    {
        // Seven steps give 10 on each side, and three kills leave the enemy at 7. The fourth kill
        // makes 6 and starts the dark phase. After that one kill moves three treasures: 6 becomes
        // 3, and the player goes from 14 to 17.
        StartMatch(7);
        KillEnemies(3);
        Wait(3.1f);
        KillEnemies(1);
        Wait(0.1f);
        Assert.True(Shown("DarkFog"));
        Assert.False(Shown("NormalFog"));
        Assert.True(Shown("BGM2"));
        Assert.Equal("6", Count("EnemyTreasure"));
        Wait(3f);
        KillEnemies(1);
        Assert.Equal("3", Count("EnemyTreasure"));
        Assert.Equal("17", Count("PlayerTreasure"));
        Wait(3.1f);
        KillEnemies(3);
        Assert.True(Shown("DarkFog"));
    }

    [Fact]
    public void LastTreasureEndsTheMatchWithRankingAndIcons()
    {
        // Loading Main sets HPMax from PlayerPrefs, or 30 when none is saved (as the pickup case
        // shows), so this zero is replaced and 30 is what the win saves.
        GameManager.HPMax = 0f;
        StartMatch();
        Wait(1f);
        KillEnemies(3);
        Assert.True(Shown("BattleEnd") && Shown("PlayerWin") && Shown("PlayerWinMusic"));
        Assert.False(Shown("EnemyMaster"));
        Assert.Equal(1, PlayerPrefs.GetInt("Leaderboard_Count"));
        // The rank panel opens 5 s after the win, between the 4.9 s and 5.1 s checks.
        Wait(4.9f);
        Assert.False(Shown("RankPanel"));
        Wait(0.2f);
        Assert.True(Shown("RankPanel"));
        Assert.False(Shown("Player"));
        Assert.Equal(30f, PlayerPrefs.GetFloat("HPMax"));
        Assert.StartsWith("1.0", Count("Time1"));
        Confirm(2.1f);
        Assert.True(Shown("IconPanel"));
        Assert.False(Shown("RankPanel"));
        Wait(0.2f);
        Confirm(2.1f);
        Assert.Equal("Title", Engine.sceneName);
    }

    [Fact]
    public void TheTenthIconOpensTheEnding()
    {
        for (int i = 0; i < 9; i++) PlayerPrefs.SetInt("Icon_" + i, 1);
        StartMatch();
        // With icons 0 to 8 saved, the win gives icon 9, and two confirms later EndingA loads
        // instead of Title.
        UnityEngine.Random.InitState(1);
        KillEnemies(3);
        Assert.Equal(1, PlayerPrefs.GetInt("Icon_9"));
        Wait(5.1f);
        Confirm(2.3f);
        Confirm(2.1f);
        Assert.Equal("EndingA", Engine.sceneName);
    }

    [Fact]
    public void EnemiesTakingTheLastTreasureLoseTheMatch()
    {
        StartMatch();
        foreach (SimplePlayerHealth friend in Object.FindObjectsOfType<SimplePlayerHealth>().Where(f => f.name == "Friend(Clone)"))
            friend.TakeDamage(Vector3.zero, Vector3.zero, 100f, null, null);
        Assert.True(Shown("EnemyWin") && Shown("EnemyWinMusic"));
        Assert.False(Shown("PlayerWin"));
        Assert.Equal(0, PlayerPrefs.GetInt("Leaderboard_Count"));
    }

    [Fact]
    public void TrialReturnsToTitleFourteenSecondsAfterTheStart()
    {
        StartMatch();
        // The match began 0.1 s before StartMatch returned, so Main stays until about 13.9 s into
        // it, and Title is loaded by 14.2 s.
        Wait(13.8f);
        Assert.Equal("Main", Engine.sceneName);
        Wait(0.3f);
        Assert.Equal("Title", Engine.sceneName);
    }

    [Fact]
    public void PlayerDeathShowsDeadTextAndRespawns()
    {
        StartMatch();
        GameObject player = Find("Player");
        SimplePlayerHealth health = player.GetComponent<SimplePlayerHealth>();
        Assert.Equal(30f, health.health);
        health.TakeDamage(Vector3.zero, Vector3.zero, 30f, null, null);
        Assert.True(Shown("DeadText"));
        // The player lands 0.7 units above an ESpawn point, with ammo reset to 155 and health back
        // to 30. The death also moves one treasure to the enemy, from 3 to 4.
        Assert.Contains(player.transform.position - new Vector3(0, 0.7f, 0),
            Engine.SceneObjects().Where(g => g.tag == "ESpawn").Select(g => g.transform.position));
        Assert.Equal(155, Get<WeaponManager>("WeaponManager").ammo);
        Assert.Equal(30f, health.health);
        Assert.Equal("4", Count("EnemyTreasure"));
        // The dead text stays for 3 s, between the 2.9 s and 3.1 s checks.
        Wait(2.9f);
        Assert.True(Shown("DeadText"));
        Wait(0.2f);
        Assert.False(Shown("DeadText"));
    }

    [Fact]
    public void HPPickupRaisesMaxHealthUpToFiftyFiveAndIsSaved()
    {
        PlayerPrefs.SetFloat("HPMax", 54f);
        StartMatch();
        // The pickup at (-8, 0, 0) lifts 54 to the cap of 55. The second one at (-8, 0, 4) leaves
        // 55 and is removed from the scene.
        Commands.Run("move Player -8 0 0");
        Wait(0.1f);
        Assert.Equal(55f, GameManager.HPMax);
        Assert.Contains("HPUp", Engine.sounds);
        Wait(0.6f);
        Commands.Run("move Player -8 0 4");
        Wait(0.1f);
        Assert.Equal(55f, GameManager.HPMax);
        Assert.DoesNotContain(Engine.SceneObjects(), g => g.name == "HPUp2");
        KillEnemies(3);
        Wait(5.1f);
        Assert.Equal(55f, PlayerPrefs.GetFloat("HPMax"));
        Load("Main");
        Assert.Equal(55f, GameManager.HPMax);
        PlayerPrefs.DeleteAll();
        Load("Main");
        Assert.Equal(30f, GameManager.HPMax);
    }

    [Fact]
    public void JoystickButtonEightSwapsTheControlPanels()
    {
        Load("Main");
        Wait(0.1f);
        Assert.True(Shown("Controller1"));
        Input.Press(KeyCode.Joystick1Button8);
        Wait(0.1f);
        Assert.True(Shown("Controller2"));
        Assert.False(Shown("Controller1"));
        Wait(1f);
        Input.Press(KeyCode.Joystick1Button8);
        Wait(0.1f);
        Assert.True(Shown("Controller1"));
    }

    [Fact]
    public void IconsLoadSaveAndAreObtainedOnce()
    {
        PlayerPrefs.SetInt("Icon_2", 1);
        Load("Main");
        Wait(0.1f);
        IconCollectionManager icons = Get<IconCollectionManager>("IconCollection");
        Assert.Equal("Icon2", Get<UnityEngine.UI.Image>("Icon2").sprite.name);
        Assert.Equal("Locked", Get<UnityEngine.UI.Image>("Icon3").sprite.name);
        Assert.DoesNotContain(2, icons.GetAvailableIcons());
        icons.ObtainIcon(3);
        icons.ObtainIcon(3);
        icons.ObtainIcon(12);
        // Of ten icons, 2 and 3 are owned and no longer available. The second ObtainIcon(3) and
        // ObtainIcon(12) change nothing, which leaves 8.
        Assert.Equal(8, icons.GetAvailableIcons().Count);
        Assert.Equal(1, PlayerPrefs.GetInt("Icon_3"));
        Assert.False(icons.ClearIcon());
        PlayerPrefs.SetFloat("XSPEED", 2f);
        // ResetAllIcons removes the Icon_ keys only; other saved values such as XSPEED stay.
        icons.ResetAllIcons();
        Assert.Equal(10, icons.GetAvailableIcons().Count);
        Assert.False(PlayerPrefs.HasKey("Icon_3"));
        Assert.Equal(2f, PlayerPrefs.GetFloat("XSPEED"));
    }
}
