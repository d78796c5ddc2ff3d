using UnityEngine;

namespace EnemyAI
{
    /// <summary>
    /// Gives the state machine the NPC's Animator.
    /// </summary>
    public class EnemyAnimation : MonoBehaviour
    {
        [HideInInspector] public Animator anim;

        void Awake ()
        {
            anim = GetComponent<Animator> ();
        }
    }
}
