/*
 * Checks the player in a started match: pickups and their lockout, hazard damage, death and
 * respawn, mouse look limits, animation-driven footsteps and dodge sounds, the magic blade, and
 * sliding. Exists looks up a scene object by name. Blood reports whether the camera's blood-hit
 * filter is enabled.
 */
using System.Linq;
using GameBuilders.FPSBuilder.Core.Inventory;
using UnityEngine;
using Xunit;

public class PlayerTests : EngineTest
{
    static bool Exists(string name) { return Engine.SceneObjects().Any(g => g.name == name); }

    static bool Blood() { return Get<CameraFilterPack_AAA_Blood_Hit>("Main Camera").enabled; }

    [Fact]
    public void PickupsAreTakenOncePerLockoutWithTheirEffect()
    {
        StartMatch();
        WeaponManager weapons = Get<WeaponManager>("WeaponManager");
        Commands.Run("action Weapons/Fire 1");
        Wait(0.5f);
        Commands.Run("action Weapons/Fire 0");
        Assert.True(weapons.ammo < 30, "ammo " + weapons.ammo);
        Commands.Run("move Player 8 0 0");
        Wait(0.1f);
        // Standing at (8, 0, 0) refills ammo to 30, plays PickUp and removes the AmmoBox.
        Assert.Equal(30, weapons.ammo);
        Assert.Contains("PickUp", Engine.sounds);
        Assert.False(Exists("AmmoBox"));
        Commands.Run("move Player 8 0 4");
        Wait(0.1f);
        // The crystal is touched 0.1 s after the ammo pickup, still inside the lockout, so it
        // stays in the scene.
        Assert.True(Exists("Crystal"));
        Wait(0.6f);
        Commands.Run("move Player 0 0 0");
        Wait(0.1f);
        Commands.Run("move Player 8 0 4");
        Wait(0.1f);
        // Touched again after the lockout, the crystal is taken.
        Assert.False(Exists("Crystal"));
        Wait(0.6f);
        Commands.Run("move Player 8 0 8");
        Wait(0.1f);
        Assert.False(Exists("Rune"));
        // At (8, 0, 8) both the Rune and the RuneStone are removed.
        Assert.False(Exists("RuneStone"));
    }

    [Fact]
    public void HazardHitsCostOneHealthPerLockoutAndCanKill()
    {
        // HPMax is set before the match starts so that the player has 2 health and a third hazard
        // kills.
        PlayerPrefs.SetFloat("HPMax", 2f);
        StartMatch();
        GameObject player = Find("Player");
        SimplePlayerHealth health = player.GetComponent<SimplePlayerHealth>();
        Assert.False(Blood());
        Commands.Run("move Player -8 0 -12");
        Wait(0.1f);
        Assert.True(Blood());
        Assert.Equal(1f, health.health);
        Commands.Run("move Player -8 0 -8");
        Wait(0.1f);
        // The second hazard comes within the lockout, so health stays at 1.
        Assert.Equal(1f, health.health);
        Wait(0.2f);
        // The blood filter turns off 0.3 s after the hit. A direct BloodHit call turns it on
        // again, and it turns off 0.2 s after that check.
        Assert.False(Blood());
        player.GetComponent<PlayerShot>().BloodHit();
        Wait(0.5f);
        Assert.True(Blood());
        Wait(0.2f);
        Assert.False(Blood());

        Commands.Run("move Player -8 0 -4");
        Wait(0.1f);
        // The killing hit shows DeadText, puts the player 0.7 above an object tagged ESpawn, and
        // restores health to 2.
        Assert.True(Find("DeadText").activeInHierarchy);
        Assert.Contains(player.transform.position - new Vector3(0, 0.7f, 0),
            Engine.SceneObjects().Where(g => g.tag == "ESpawn").Select(g => g.transform.position));
        Assert.Equal(2f, health.health);
    }

    [Fact]
    public void LookTurnsTheBodyAndClampsThePitch()
    {
        StartMatch();
        Commands.Run("action Movement/Mouse 10 -50");
        Wait(0.02f);
        Assert.Equal(18f, Find("Player").transform.eulerAngles.y, 2);
        // The pitch reaches 75 after one step and 80 after the next, then stays there while the
        // camera's own yaw stays 0.
        Assert.Equal(75f, Find("Main Camera").transform.localEulerAngles.x, 2);
        Wait(0.02f);
        Assert.Equal(80f, Find("Main Camera").transform.localEulerAngles.x, 2);
        Assert.Equal(0f, Find("Main Camera").transform.localEulerAngles.y, 2);
        Commands.Run("action Movement/Mouse 0 100");
        Wait(0.02f);
        // Mouse y of 100 lifts the pitch to 300 degrees, that is 60 degrees up.
        Assert.Equal(300f, Find("Main Camera").transform.localEulerAngles.x, 2);
    }

    [Fact]
    public void FootstepsRunFromTheClipAndMagicAndSlideFromTheInput()
    {
        StartMatch();
        Animator soldier = Get<Animator>("Soldier");
        soldier.SetTrigger("Walk");
        Wait(0.4f);
        Assert.Single(Engine.sounds, "Footstep");
        Find("Soldier").name = "Other";
        Get<Animator>("Other").SetTrigger("Walk");
        Wait(0.4f);
        // A Walk on the animator renamed Other adds no footstep, so only the object named Soldier
        // plays them.
        Assert.Single(Engine.sounds, "Footstep");

        Commands.Run("action Weapons/Tactical Equipment 1");
        Wait(0.1f);
        Commands.Run("action Weapons/Tactical Equipment 0");
        Wait(0.3f);
        Assert.True(Exists("MagicBlade(Clone)"));
        // A press and release spawns a MagicBlade and plays Magic once. A second 0.6 s hold adds
        // no Magic sound, and the blade is gone 0.6 s after that release.
        Assert.Single(Engine.sounds, "Magic");
        Commands.Run("action Weapons/Tactical Equipment 1");
        Wait(0.6f);
        Commands.Run("action Weapons/Tactical Equipment 0");
        Assert.Single(Engine.sounds, "Magic");
        Wait(0.6f);
        Assert.False(Exists("MagicBlade(Clone)"));

        soldier.SetTrigger("Dodge");
        Wait(0.1f);
        Assert.Contains("Dodge", Engine.sounds);
        Commands.Run("action Weapons/Slide 1");
        Wait(1f);
        // Sliding without sprinting leaves the player at z = 0. With sprinting held, 1.2 s of
        // sliding moves it 2.4 along z.
        Assert.Equal(0f, Find("Player").transform.position.z);
        Commands.Run("action Weapons/Slide 0");
        Commands.Run("action Movement/Sprinting 1");
        Commands.Run("action Weapons/Slide 1");
        Wait(1.2f);
        Assert.Equal(2.4f, Find("Player").transform.position.z, 1);
    }
}
