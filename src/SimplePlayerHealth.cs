using EnemyAI;
using UnityEngine;

/// <summary>
/// Health of the player and of friendly NPCs. At zero the enemy team gets a treasure. The player
/// then sees the dead text, respawns and gets health back up to GameManager.HPMax; a friend dies
/// once and is removed a few seconds later.
/// </summary>
public class SimplePlayerHealth : HealthManager
{
    public float health = 10f;
    public float removeDelay = 3f;

    void Start()
    {
        if (gameObject.CompareTag("Player"))
        {
            health = GameManager.HPMax;
        }
    }

    public void TakeDamage(Vector3 location, Vector3 direction, float damage, Collider bodyPart, GameObject origin)
    {
        if (dead)
        {
            return;
        }
        health -= damage;
        if (health > 0)
        {
            return;
        }
        dead = true;
        GameManager manager = Manager();
        manager.FriendDeath();
        if (gameObject.CompareTag("Player"))
        {
            manager.DeadFont();
            manager.Respawn();
            health = GameManager.HPMax;
            dead = false;
        }
        else
        {
            Destroy(gameObject, removeDelay);
        }
    }

    public bool KillOnce()
    {
        return dead;
    }
}
