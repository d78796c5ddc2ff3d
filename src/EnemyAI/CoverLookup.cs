using System.Collections.Generic;
using UnityEngine;

namespace EnemyAI
{
    /// <summary>
    /// The cover spots of the scene: the positions of the colliders on the cover layers.
    /// </summary>
    public class CoverLookup : MonoBehaviour
    {
        private List<Vector3> coverSpots = new List<Vector3> ();

        public void Setup (LayerMask coverMask)
        {
            coverSpots.Clear ();
            foreach (Collider cover in FindObjectsOfType<Collider> ())
            {
                if ((coverMask & (1 << cover.gameObject.layer)) != 0)
                {
                    coverSpots.Add (cover.transform.position);
                }
            }
        }
    }
}
