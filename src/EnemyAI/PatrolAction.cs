/*
 * Walks the NavMeshAgent around a looping list of waypoints on the controller. Each frame it sends
 * the current point as the destination again. Once the NPC is within the stopping distance plus
 * half a unit, with height ignored, it adds up time and moves to the next index after waitTime
 * seconds. The index and timer live on the controller, and OnEnableAction clears the timer each
 * time the state is entered.
 */
using UnityEngine;

namespace EnemyAI
{
    /// <summary>
    /// Walks the NPC through the patrol points that StateController gathered, in their order,
    /// waiting at each one before heading for the next.
    /// </summary>
    public class PatrolAction : Action
    {
        [Tooltip ("Seconds to wait at each patrol point.")]
        public float waitTime = 1f;

        public override void OnEnableAction (StateController controller)
        {
            controller.variables.patrolTimer = 0;
        }

        public override void Act (StateController controller)
        {
            // 倒れたNPCはその場で止まる
            if (controller.GetComponent<HealthManager> ().dead)
            {
                controller.nav.isStopped = true;
                return;
            }
            if (controller.patrolWayPoints.Count == 0)
            {
                return;
            }
            // Brings an out-of-range index back into the list: index 5 with 3 points becomes 2.
            controller.waypointIndex %= controller.patrolWayPoints.Count;
            Vector3 point = controller.patrolWayPoints[controller.waypointIndex].position;
            controller.nav.isStopped = false;
            controller.nav.SetDestination (point);

            // 目的地に着いたら一定時間待ってから次のポイントへ
            point.y = controller.transform.position.y;
            // The point's height was set to the NPC's own, so only horizontal distance counts:
            // with a stopping distance of 1, the wait starts within 1.5 units.
            if (Vector3.Distance (controller.transform.position, point) <= controller.nav.stoppingDistance + 0.5f)
            {
                controller.variables.patrolTimer += Time.deltaTime;
                if (controller.variables.patrolTimer >= waitTime)
                {
                    controller.waypointIndex = (controller.waypointIndex + 1) % controller.patrolWayPoints.Count;
                    controller.variables.patrolTimer = 0;
                }
            }
        }
    }
}
