using UnityEngine;

namespace EnemyAI
{
    /// <summary>
    /// Base of the health components: whether the holder is dead.
    /// </summary>
    public class HealthManager : MonoBehaviour
    {
        [HideInInspector] public bool dead;

        // 試合を管理するゲームマネージャー
        protected GameManager Manager()
        {
            return GameObject.Find("GameManager").GetComponent<GameManager>();
        }
    }
}
