/*
 * Plays the player rig's sounds and effects, and starts its Magic and Slide animations from input.
 * Start finds the root's Rigidbody and controller and enables the Weapons and Movement input maps,
 * which Update then reads each frame. A magic cast is gated by magicOK: Update sets it and MDelay
 * clears it 1.2 s later. Slide() sets slidingOK, which makes FixedUpdate push rooterObject forward
 * and blocks a new slide until SDelay clears it.
 */
using Assets.Scripts.FriendBrain;
using GameBuilders.FPSBuilder.Core.Player;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Animation-event receiver for the player rig: Update starts the Magic and Slide clips from the
/// player's input, and footsteps, dodge sound, slide push and the magic blade run from the clips'
/// events.
/// </summary>
public class FootSound : MonoBehaviour
{
    //音源
    public AudioClip footSound;//足音
    public GameObject blade;
    public GameObject firePoint;
    public AudioClip magicSound;
    public AudioClip dodgeSound;
    private FirstPersonCharacterController firstP;
    private Animator slideAnim;
    private InputAction magicAction;
    private UnityEngine.InputSystem.InputActionMap m_InputBindings, m_Move;
    private Animator anim;
    private bool magicOK = false;
    private bool slidingOK = false;
    private InputAction slideAction;//スライディング用アクション
    private InputAction runningAction;//ダッシュアクション
    private GameObject gameManager;//ゲームマネージャー
    private GameManager manager;//ゲームマネージャー
    private bool gameOverOK;//ゲームオーバーシーンに遷移するかどうか
    private bool isRun;
    private bool inStatus;//ステータス画面かどうか

    private Rigidbody rb;
    private bool isDodging = false;
    private float dodgeTimer = 0f;
    private Vector3 dodgeDirection;

    public float moveSpeed = 5f;         // 移動速度
    public float dodgeForce = 10f;       // 回避時の力
    public float dodgeDuration = 0.2f;   // 回避時間

    public GameObject rooterObject;//親ルーターオブジェクト
    public GameObject slideAnimObject;

    // Start is called before the first frame update
    void Start()
    {
        rb = transform.root.gameObject.GetComponent<Rigidbody>();
        gameManager = GameObject.Find("GameManager");
        firstP = transform.root.gameObject.GetComponent<FirstPersonCharacterController>();
        slideAnim = slideAnimObject.GetComponent<Animator>();
        anim = GetComponent<Animator>();
        
        m_InputBindings = GameBuilders.FPSBuilder.Core.Singleton<GameBuilders.FPSBuilder.Core.Managers.GameplayManager>.Instance.GetActionMap("Weapons");
        m_Move = GameBuilders.FPSBuilder.Core.Singleton<GameBuilders.FPSBuilder.Core.Managers.GameplayManager>.Instance.GetActionMap("Movement");
        // Both maps are enabled here so that ReadValue and WasPressedThisFrame in Update report
        // input; a disabled action reads as zero.
        m_Move.Enable();
        m_InputBindings.Enable();
        runningAction = m_Move.FindAction("Sprinting");
        magicAction = m_InputBindings.FindAction("Tactical Equipment");
        slideAction = m_InputBindings.FindAction("Slide");
    }

    // Update is called once per frame
    void Update()
    {
        //ダッシュ中かどうか
        isRun = runningAction.ReadValue<float>() >= 0.5f;

        //魔法攻撃（クールタイム中は出ない）
        if (magicAction.ReadValue<float>() >= 0.5f && magicOK == false)
        {
            anim.SetTrigger("Magic");
            magicOK = true;
            // MDelay runs 1.2 s later, so holding the button casts at most once per 1.2 s.
            Invoke("MDelay", 1.2f);
        }

        //ダッシュ中にスライディング
        if (slideAction.WasPressedThisFrame() && isRun && slidingOK == false)
        {
            // A slide needs the press on this frame, sprint held at 0.5 or more, and no push still
            // active from an earlier Slide().
            anim.SetTrigger("Slide");
            slideAnim.SetTrigger("Slide");
        }
    }

    void DodgeD()
    {
    }

    //スライディングディレイ
    void SDelay()
    {
        slidingOK = false;
    }
    private void FixedUpdate()
    {
        //アニメーションによってスライディングの力を調整
        if (slidingOK)
        {
            // The push is 3 units per second along the root's facing; inside FixedUpdate
            // Time.deltaTime is the fixed step, so at 0.02 s each step moves 0.06 units.
            rooterObject.transform.position += rooterObject.transform.forward * 3f * Time.deltaTime;
        }
    }
    //回避の効果音発生
    void SSound()
    {
        AudioSource.PlayClipAtPoint(dodgeSound, transform.position, 1f);
    }

    //スライディング効果処理
    public void Slide()
    {
        slidingOK = true;
    }

    //魔法攻撃クールタイム
    void MDelay()
    {
        magicOK = false;
    }

    //魔法攻撃処理
    public void Magic()
    {
        AudioSource.PlayClipAtPoint(magicSound, transform.position, 0.8f);
        GameObject magicObj = Instantiate(blade, firePoint.transform.position, firePoint.transform.rotation);
        // The blade lasts exactly as long as the cast cooldown.
        Destroy(magicObj, 1.2f);
    }
    /// <summary>
    /// 足音発生メソッド
    /// </summary>
    public void FootP()
    {
        //自分が主人公の時
        if (gameObject.name == "Soldier")
        {
            // Only the object named Soldier makes footsteps, at volume 0.2.
            AudioSource.PlayClipAtPoint(footSound, transform.position, 0.2f);
        }
    }
}
