using UnityEngine;

namespace EnemyAI
{
    /// <summary>
    /// Stats shared by every NPC: the layers that hold targets, cover and obstacles, and the eye
    /// height used for seeing over cover.
    /// </summary>
    public class GeneralStats : ScriptableObject
    {
        [Tooltip ("Layers of the NPC's possible targets.")]
        public LayerMask targetMask;
        [Tooltip ("Layers of cover objects.")]
        public LayerMask coverMask;
        [Tooltip ("Layers that block the NPC's sight.")]
        public LayerMask obstacleMask;
        [Tooltip ("Height above the NPC's position used to look over cover.")]
        public float aboveCoverHeight = 1.5f;
    }

    /// <summary>
    /// Stats of one NPC class.
    /// </summary>
    public class ClassStats : ScriptableObject
    {
    }
}
