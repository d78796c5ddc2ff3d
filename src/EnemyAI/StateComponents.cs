/*
 * Holds the per-NPC flags and timers that the finite state machine reads and writes, and the
 * abstract ScriptableObject bases that its actions and decisions derive from. Decisions can call
 * CheckTargetsInRadius, which runs a physics sphere query and passes the result to a callback.
 */
using UnityEngine;

namespace EnemyAI
{
    [System.Serializable]
    public class EnemyVariables
    {
        public bool feelAlert;
        public bool hearAlert;
        public bool advanceCoverDecision;
        public int waitRounds;
        public bool repeatShot;
        public float waitInCoverTimer;
        public float coverTime;
        public float patrolTimer;
        public float shotTimer;
        public float startShootTimer;
        public float currentShots;
        public float shotsInRound;
        public float blindEngageTimer;
    }

    /// <summary>
    /// An action's Act runs every frame the state is active, and OnEnableAction runs once when the
    /// state is entered; the default does nothing.
    /// </summary>
    public abstract class Action : ScriptableObject
    {
        public abstract void Act (StateController controller);

        public virtual void OnEnableAction(StateController controller) { }
    }

    public abstract class Decision : ScriptableObject
    {
        public delegate bool HandeTargets(StateController controller, bool hasTargets, Collider[] targetsInRadius);
        public abstract bool Decide(StateController controller);

        public virtual void OnEnableDecision(StateController controller) { }

        /// <summary>
        /// Returns false without querying when there is no aim target or when its parent's
        /// HealthManager reports dead. Otherwise it collects the colliders on targetMask within
        /// radius of the NPC and lets the callback decide, passing whether any were found. For
        /// example, if the overlap returns two colliders, the callback gets true and both.
        /// </summary>
        public static bool CheckTargetsInRadius(StateController controller, float radius, HandeTargets handleTargets)
        {
            if (controller.aimTarget != null && controller.aimTarget.parent.gameObject != null)
            {
                if (controller.aimTarget.parent.GetComponent<HealthManager>().dead)
                {
                    return false;
                }

                Collider[] hitColliders = Physics.OverlapSphere(controller.transform.position, radius, controller.generalStats.targetMask);

                return handleTargets(controller, hitColliders.Length != 0, hitColliders);
            }
            return false;
        }
    }
}
