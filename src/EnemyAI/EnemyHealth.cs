using UnityEngine;

namespace EnemyAI
{
    /// <summary>
    /// Health of an enemy NPC. At zero it dies once: GameManager counts the kill, and the body is
    /// removed a few seconds later so that its spawner fills the place again.
    /// </summary>
    public class EnemyHealth : HealthManager
    {
        public float health = 10f;
        public float removeDelay = 3f;

        public void TakeDamage (Vector3 location, Vector3 direction, float damage, Collider bodyPart, GameObject origin)
        {
            if (dead)
            {
                return;
            }
            health -= damage;
            if (health <= 0)
            {
                dead = true;
                Manager().EnemyDeath();
                Destroy(gameObject, removeDelay);
            }
        }

        public void TakeDamage2 (Vector3 location, Vector3 direction, float damage, Collider bodyPart, GameObject origin)
        {
            TakeDamage(location, direction, damage, bodyPart, origin);
        }

        public bool KillOnce ()
        {
            return dead;
        }
    }
}
