/*
 * Checks the NPCs of the Main scene by spawning copies of the objects held by the EnemySpawn and
 * FriendSpawn spawners, letting time pass, and then reading StateController fields, health values,
 * sounds and scene objects. The constructor loads Main and waits briefly, so Spawn can look up the
 * spawners. Spawn and Missile are the only helpers that create NPCs and projectiles. Several tests
 * disable FriendBrainNew, the StateController or the NavMeshAgent so that a single system drives
 * the NPC under test.
 */
using System.Linq;
using EnemyAI;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>The NPCs of the Main scene, placed by hand in it before the match starts.</summary>
public class NpcTests : EngineTest
{
    public NpcTests()
    {
        Load("Main");
        Wait(0.02f);
    }

    static GameObject Spawn(string spawner, float x, float z, float yaw = 0f)
    {
        // Every NPC is placed at y = 0 and rotated only about the vertical axis, so callers choose
        // its spot on the ground with x and z and its facing with yaw.
        return Object.Instantiate(Get<SpawnObject>(spawner).spawnObj, new Vector3(x, 0, z), Quaternion.Euler(0, yaw, 0));
    }

    static GameObject Missile(GameObject shooter, Vector3 at)
    {
        // The missile comes from the shooter's own enemyMissile prefab, so its team follows the
        // shooter. It is placed at the given point with no rotation.
        return Object.Instantiate(shooter.GetComponent<FriendBrainNew>().enemyMissile, at, Quaternion.identity);
    }

    [Fact]
    public void NpcPatrolsItsPointsInOrderAndEngagesATargetInView()
    {
        GameObject enemy = Spawn("EnemySpawn", 0, 12);
        // With the brain off the NPC never fires, so only the StateController's patrol and sight
        // logic moves it.
        enemy.GetComponent<FriendBrainNew>().enabled = false;
        StateController controller = enemy.GetComponent<StateController>();
        Wait(0.1f);
        // After 0.1 s the NPC has three waypoints and heads for point 0. After another 4.5 s the
        // index is 1 and the agent's destination is point 1.
        Assert.Equal(3, controller.patrolWayPoints.Count);
        Assert.Equal("Patrol", controller.currentState.name);
        Transform first = controller.patrolWayPoints[0], second = controller.patrolWayPoints[1];
        Assert.Equal(first.position, enemy.GetComponent<NavMeshAgent>().destination);
        Wait(4.5f);
        Assert.Equal(1, controller.waypointIndex);
        Assert.Equal(second.position, enemy.GetComponent<NavMeshAgent>().destination);

        // The friend stands 6 units along the enemy's current facing, so it is in view. Its brain
        // is off so that it cannot shoot back.
        Vector3 ahead = enemy.transform.position + enemy.transform.forward * 6f;
        Spawn("FriendSpawn", ahead.x, ahead.z).GetComponent<FriendBrainNew>().enabled = false;
        Wait(0.1f);
        Assert.Equal("Engaged", controller.currentState.name);
        Assert.True(controller.targetInSight);
    }

    [Fact]
    public void EnemiesAimAtFriendsOrTheDecoyAndFriendsAtEnemies()
    {
        GameObject enemy = Spawn("EnemySpawn", 0, 10);
        Wait(0.02f);
        // No friend exists yet, so the enemy aims at the decoy tagged PDummy.
        Assert.Equal("PDummy", enemy.GetComponent<StateController>().aimTarget.tag);
        GameObject near = Spawn("FriendSpawn", 0, 4);
        Spawn("FriendSpawn", 0, -30);
        // Layout on the z axis: the near friend is at 4 and the far friend at -30. The lone enemy
        // at 2 is 2 units from the near friend, and six more enemies stand at z = 8 with x from -3
        // to 2.
        GameObject other = Spawn("EnemySpawn", 0, 2);
        GameObject[] enemies = Enumerable.Range(0, 6).Select(i => Spawn("EnemySpawn", i - 3, 8)).ToArray();
        Wait(0.02f);
        // The near friend aims at the EnemyS child of the closest enemy rather than at any of the
        // six farther ones.
        Assert.Equal(other.transform.Find("EnemyS"), near.GetComponent<StateController>().aimTarget);
        Transform[] aims = enemies.Select(e => e.GetComponent<StateController>().aimTarget).ToArray();
        // Each of the six enemies aims at the near friend's FriendS child or at the decoy, never
        // at the friend at z = -30, and at least one aims at the friend.
        Assert.All(aims, aim => Assert.True(aim == near.transform.Find("FriendS") || aim.CompareTag("PDummy")));
        Assert.Contains(near.transform.Find("FriendS"), aims);
    }

    [Fact]
    public void MissilesOfTheOtherTeamCostOneHealthOncePerLockout()
    {
        GameObject enemy = Spawn("EnemySpawn", 30, 0);
        GameObject friend = Spawn("FriendSpawn", -30, 0);
        Wait(0.02f);
        Hold(enemy);
        Hold(friend);
        // Two friend missiles and one of the enemy's own missiles land on the enemy within the
        // same step.
        Missile(friend, new Vector3(30, 1, 0));
        Missile(friend, new Vector3(30, 1.5f, 0));
        Missile(enemy, new Vector3(30, 1, 0));
        Wait(0.02f);
        // Health reads 2: the two friend missiles count as a single hit and the enemy's own
        // missile counts for nothing.
        Assert.Equal(2f, enemy.GetComponent<EnemyHealth>().health);
        Wait(0.2f);
        // After 0.2 s the lockout has passed, so one more friend missile brings the enemy to 1.
        // The enemy missile sent to x = -30 brings the friend to 2.
        Missile(friend, new Vector3(30, 1, 0));
        Missile(enemy, new Vector3(-30, 1, 0));
        Wait(0.02f);
        Assert.Equal(1f, enemy.GetComponent<EnemyHealth>().health);
        Assert.Equal(2f, friend.GetComponent<SimplePlayerHealth>().health);
    }

    [Fact]
    public void BrainFiresAtATargetInRangeEveryCooldownAndHits()
    {
        GameObject friend = Spawn("FriendSpawn", 0, -20);
        GameObject enemy = Spawn("EnemySpawn", 0, -10);
        Wait(0.02f);
        Hold(enemy);
        friend.GetComponent<StateController>().enabled = false;
        friend.GetComponent<NavMeshAgent>().isStopped = true;
        // With the identity rotation the friend faces +z, and the enemy stands 10 units straight
        // ahead.
        friend.transform.rotation = Quaternion.identity;
        Wait(2.5f);
        // Three shots in 2.5 s, each playing FriendShot and leaving a Missile(Clone) in the scene,
        // show one shot per cooldown.
        Assert.Equal(3, Engine.sounds.Count(s => s == "FriendShot"));
        Assert.Equal(3, Engine.SceneObjects().Count(g => g.name == "Missile(Clone)"));
        Assert.True(enemy.GetComponent<EnemyHealth>().health < 3f);

        // Moved to x = 12, the enemy is off the friend's line, and no shot is fired for 1.3 s.
        enemy.transform.position = new Vector3(12, 0, -10);
        Engine.sounds.Clear();
        Wait(1.3f);
        Assert.Empty(Engine.sounds);

        // Past the 3 s that a search holds its target, the brain still fires.
        enemy.transform.position = new Vector3(0, 0, -10);
        Wait(1.1f);
        Assert.Contains("FriendShot", Engine.sounds);
    }

    [Fact]
    public void TargetCloserThanThePatrolPointsKeepsTheThirdPointAndIsFoundAgainAfterTheTimeout()
    {
        // The enemy is 2 units behind the friend, closer than its patrol points. The Master parent
        // stands in for how spawned NPCs are held.
        GameObject friend = Spawn("FriendSpawn", 0, -12);
        GameObject enemy = Spawn("EnemySpawn", 0, -14);
        enemy.transform.parent = new GameObject("Master").transform;
        friend.GetComponent<FriendBrainNew>().enabled = false;
        StateController controller = friend.GetComponent<StateController>();
        Wait(0.02f);
        Hold(enemy);
        Wait(0.1f);
        Assert.Equal(3, controller.patrolWayPoints.Count);
        Assert.Equal(enemy.transform.Find("EnemyS"), controller.aimTarget);
        // The enemy is moved far off, yet 10.1 s later the aim target is still its EnemyS child.
        enemy.transform.position = new Vector3(30, 0, 30);
        Wait(10.1f);
        Assert.Equal(enemy.transform.Find("EnemyS"), controller.aimTarget);

        // An alert is taken while the aim target's NPC, here under a master as spawned ones are,
        // lives, and with no aim target.
        controller.AlertCallback(new Vector3(2, 0, 2));
        Assert.True(controller.variables.hearAlert);
        // With the aim target cleared, the alert is taken again and its position becomes
        // personalTarget.
        controller.aimTarget = null;
        controller.variables.hearAlert = false;
        controller.AlertCallback(new Vector3(3, 0, 3));
        Assert.True(controller.variables.hearAlert);
        Assert.Equal(new Vector3(3, 0, 3), controller.personalTarget);
    }

    [Fact]
    public void DeadNpcStopsAndPlaysItsDeath()
    {
        GameObject enemy = Spawn("EnemySpawn", 0, 10);
        Wait(0.1f);
        // Damage of 3 kills the NPC: 0.5 s later its animator is in Death and it has not moved
        // from where it died.
        enemy.GetComponent<EnemyHealth>().TakeDamage(Vector3.zero, Vector3.zero, 3f, null, null);
        Vector3 at = enemy.transform.position;
        Wait(0.5f);
        Assert.Equal("Death", enemy.GetComponent<Animator>().state);
        Assert.Equal(at, enemy.transform.position);
        enemy = Spawn("EnemySpawn", 0, 10);
        // An NPC placed at height 130 is destroyed within 0.04 s.
        enemy.transform.position = new Vector3(0, 130, 0);
        Wait(0.04f);
        Assert.True(enemy == null);
    }

    [Fact]
    public void CoverSpotsOfOtherNpcsAreNearWithinTheMargin()
    {
        StateController first = Spawn("EnemySpawn", 0, 10).GetComponent<StateController>();
        StateController second = Spawn("FriendSpawn", 0, -10).GetComponent<StateController>();
        Wait(0.02f);
        // Before any CoverSpot is set, no spot counts as near.
        Assert.False(second.IsNearOtherSpot(new Vector3(5, 0, 5)));
        first.CoverSpot = new Vector3(5, 0, 5);
        // Other NPCs' spots are compared: 0.9 units from the enemy's spot counts as near, 1.1
        // units does not.
        Assert.True(second.IsNearOtherSpot(new Vector3(5.9f, 0, 5)));
        Assert.False(second.IsNearOtherSpot(new Vector3(6.1f, 0, 5)));
        // An NPC's own CoverSpot is never counted against it.
        Assert.False(first.IsNearOtherSpot(new Vector3(5, 0, 5)));
    }
}
