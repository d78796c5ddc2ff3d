/*
 * Drives the Main scene's golem through chase, attack, death, guard and freeze cases, reading its
 * Animator state, health, position and the sounds the host recorded. The constructor loads Main
 * and lets a frame pass before it finds the golem. Each case then wakes the golem, either with
 * SetActive or by confirming the match start. Friend places a held friend NPC as a target that
 * cannot move, and HitWithMagic drops the soldier's blade object on the golem.
 */
using System.Linq;
using EnemyAI;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>The golem of the Main scene, woken by hand before the match starts.</summary>
public class GolemTests : EngineTest
{
    readonly GameObject golem;

    public GolemTests()
    {
        Load("Main");
        Wait(0.02f);
        golem = Find("Golem");
    }

    GameObject Friend(float x, float z)
    {
        GameObject friend = Object.Instantiate(Get<SpawnObject>("FriendSpawn").spawnObj, new Vector3(x, 0, z), Quaternion.identity);
        Wait(0.02f);
        Hold(friend);
        return friend;
    }

    float Health() { return golem.GetComponent<EnemyHealth>().health; }

    void HitWithMagic()
    {
        Object.Instantiate(Find("Soldier").GetComponent<FootSound>().blade, golem.transform.position + new Vector3(0, 1, 0), Quaternion.identity);
        Wait(0.02f);
    }

    [Fact]
    public void GolemChasesTheNearestTargetAndAttacksInReach()
    {
        GameObject near = Friend(0, 5);
        Friend(-20, 30);
        golem.SetActive(true);
        Wait(1f);
        float distance = Vector3.Distance(golem.transform.position, near.transform.position);
        Assert.True(distance < 7f, "distance " + distance);
        Wait(3f);
        string[] attacks = { "Combo", "Combo2", "Fire" };
        Assert.Contains(golem.GetComponent<Animator>().state, attacks);
        // Within 3 units the golem stands with its agent stopped and plays one of its three attack
        // states.
        Assert.True(Vector3.Distance(golem.transform.position, near.transform.position) <= 3f);
        Assert.True(golem.GetComponent<NavMeshAgent>().isStopped);
    }

    [Fact]
    public void GolemAloneDoesNotAttackItselfAndUpdateAttackStartsACombo()
    {
        golem.SetActive(true);
        for (int i = 0; i < 10; i++)
        {
            Wait(0.2f);
            Assert.Equal("Idle", golem.GetComponent<Animator>().state);
        }
        // With a friend 3.5 units away, the golem is still Idle 0.1 s later, so the attack is
        // started next by calling UpdateAttack directly.
        Friend(golem.transform.position.x, golem.transform.position.z - 3.5f);
        Wait(0.1f);
        Assert.Equal("Idle", golem.GetComponent<Animator>().state);
        // Seed 1: the roll is 24, below the 50 that tries a combo.
        UnityEngine.Random.InitState(1);
        golem.GetComponent<EnemyA5>().UpdateAttack();
        Assert.Contains(golem.GetComponent<Animator>().state, new[] { "Combo", "Combo2", "Fire" });
    }

    [Fact]
    public void KilledGolemPlaysDeathAndAttacksNoMore()
    {
        Friend(0, 5);
        // Confirming starts the match 3 s later, and that wakes the golem here instead of
        // SetActive.
        Confirm(3.1f);
        Wait(1f);
        golem.GetComponent<EnemyHealth>().TakeDamage(Vector3.zero, Vector3.zero, 100f, null, null);
        // Ten checks 0.25 s apart show Death held for 2.5 s after the 100 damage, with no attack
        // state taking over.
        for (int i = 0; i < 10; i++)
        {
            Wait(0.25f);
            Assert.Equal("Death", golem.GetComponent<Animator>().state);
        }
    }

    [Fact]
    public void MagicHurtsTheGolemUnlessItGuards()
    {
        golem.SetActive(true);
        Wait(0.1f);
        HitWithMagic();
        // One hit brings health to 28. The second hit, after BlockAnim, leaves it at 28, so a
        // guarding golem takes no magic damage and plays GolemBlock instead.
        Assert.Equal(28f, Health());
        Wait(0.3f);
        golem.GetComponent<EnemyA5>().BlockAnim();
        Wait(0.1f);
        HitWithMagic();
        Assert.Equal(28f, Health());
        Assert.Contains("GolemBlock", Engine.sounds);
        Assert.Equal("SDamage", golem.GetComponent<Animator>().state);
    }

    [Fact]
    public void TimeSwordFreezesTheGolemForFiveSeconds()
    {
        Friend(0, -5);
        golem.SetActive(true);
        Wait(0.1f);
        // The TimeSword is moved to the golem's x and z, and afterwards the sword is gone from the
        // scene.
        Commands.Run("move TimeSword " + golem.transform.position.x + " 0 " + golem.transform.position.z);
        Wait(0.1f);
        Assert.False(golem.GetComponent<Animator>().enabled);
        Assert.True(Find("StopEffect").activeSelf);
        Assert.Contains("GolemStop", Engine.sounds);
        Assert.DoesNotContain(Engine.SceneObjects(), g => g.name == "TimeSword");
        Vector3 frozen = golem.transform.position;
        // At 4.9 s the golem is still frozen in place. By 5.0 s its Animator runs again and the
        // effect is off, and 0.5 s later it has moved.
        Wait(4.8f);
        Assert.False(golem.GetComponent<Animator>().enabled);
        Assert.Equal(frozen, golem.transform.position);
        Wait(0.2f);
        Assert.True(golem.GetComponent<Animator>().enabled);
        Assert.False(Find("StopEffect").activeSelf);
        Wait(0.5f);
        Assert.NotEqual(frozen, golem.transform.position);
    }
}
