using UnityEngine;

namespace EnemyAI
{
    /// <summary>
    /// True while a target lies within the NPC's view radius and view angle and the sight line to
    /// the aim target is not blocked; it keeps targetInSight up to date.
    /// </summary>
    public class LookDecision : Decision
    {
        public override bool Decide (StateController controller)
        {
            controller.targetInSight = CheckTargetsInRadius (controller, controller.viewRadius, HandleTargets);
            return controller.targetInSight;
        }

        private bool HandleTargets (StateController controller, bool hasTargets, Collider[] targetsInRadius)
        {
            if (!hasTargets)
            {
                return false;
            }
            foreach (Collider target in targetsInRadius)
            {
                Vector3 direction = target.transform.position - controller.transform.position;
                direction.y = 0;
                // 視野角の半分以内にいて、遮蔽物に隠れていなければ発見
                if (Vector3.Angle (controller.transform.forward, direction) <= controller.viewAngle / 2 && !controller.BlockedSight ())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
