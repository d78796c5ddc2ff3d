/*
 * Drives one melee enemy in Unity: a CharacterController pulls it down until it is grounded, then
 * its height is pinned while a NavMeshAgent moves it toward a target chosen from objects tagged
 * "Friend" or "Enemy". Start launches DodgeRoutine, a coroutine that strafes around the target
 * every 2 to 3 seconds. FixedUpdate re-picks targets, turns and chases, starts AttackCombo in
 * range, and turns clip names and movement flags into the guard flag shieldOK. The coroutines
 * share the isBusy flag, which stops FixedUpdate from chasing or starting another combo until it
 * is cleared. Trigger, collision and particle callbacks pass hits to EnemyHealth and set
 * damageOnce, a latch that a delayed DamageDelay call clears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using EnemyAI;
using Tiny;

public class EnemyA5 : MonoBehaviour
{
    private NavMeshAgent navMeshAgent;                              
    private AudioSource audioSource;                             
    private Animator anim;                                      
    private Transform enemyTarget;
    private GameObject player;
    private bool fireOK = false;
    private float distance;
    /// <summary>
    /// Guard flag. Guard-type clips, SBoxOn and UpdateAttack set it; SBoxOff, ShieldE and
    /// ShieldDelay clear it, and so does FixedUpdate while any movement or dodge flag is set. While
    /// it is true, PMissile hits and EnemyHit take the blocked branch.
    /// </summary>
    private bool shieldOK = false;
    private GameObject gameManager;
    private GameManager manager;
    private GameObject rooter;
    private bool enemyS = false;
    private float searchTime = 0;
    public AudioClip walkSound;
    public AudioClip swordSwingSound;
    public AudioClip blockSound;
    public AudioClip footSound;
    public GameObject bladeEffect;
    public MeshCollider meshC;
    public GameObject swordMesh;
    public AudioClip effectSound;
    public GameObject effectPoint;
    public GameObject crackEffect;
    public GameObject stopEffect;
    public AudioClip stopSound;
    private GameObject sword3;
    private BoxCollider swordB3;
    private bool inStun;
    private bool stunPower;
    private float stunTime;
    private float playerAP;
    private float playerDP;
    /// <summary>
    /// One-hit latch. Every accepted hit sets it, and DamageDelay clears it 0.13 to 0.4 seconds
    /// later, so overlapping contacts from one swing count once. While it is set, Effect spawns
    /// nothing.
    /// </summary>
    private bool damageOnce;
    private GameObject sword;
    private GameObject shield;
    private BoxCollider swordB;
    private GameObject sword2;
    private BoxCollider swordB2;
    private BoxCollider shieldB;
    private bool gameBegin;
    private bool deathOK;
    private bool walkOK;
    private bool dodgeOK = false;
    private float nearDis;
    private float tmpDis;
    private Transform aimTarget;
    private Vector3 mov;
    private float attackPoint2;
    private bool gameOver;
    private Transform aimTarget2;
    private Transform enemyTarget2;
    private bool rightWalk;
    private bool leftWalk;
    private bool backWalk;
    private bool backWalkL;
    private bool backWalkR;
    private Vector3 rightPos;
    private Vector3 leftPos;
    private Vector3 backPos;
    private Vector3 backPosR;
    private Vector3 backPosL;
    private bool foward;
    private CharacterController chara;
    private bool attackOK;
    private bool dodgeLOK;
    private bool dodgeROK;
    private bool shieldState;
    private bool kickOK;
    private GameObject foot;
    private SphereCollider footB;
    private bool killOnce;
    private GameObject actor;
    private float playerDistance;
    private GameObject friend;
    private float friendDistance;
    private Transform friendTransform;
    private bool equipOff;
    private Trail trails;
    private Trail trails2;
    private GameObject master;
    private float enemyAttackPoint;
    private EnemyHealth ene;
    private float enemyDefenseP;
    private GameObject houseTarget;
    private bool leftRun;
    private bool rightRun;
    private Vector3 runningPosition;
    private bool wallStop;
    private float avoidTime;
    private int damageTime = 0;
    private float defenseP;
    private bool attackOK2;
    private bool wallCol1;
    private bool wallCol2;
    private Vector3 bloodPos;
    private float enemyPos;
    private float enemyPos2;
    private float enemyPos3;
    private Vector3 dia;
    private float diz;
    private Vector3 dia2;
    private float diz2;
    private Vector3 dia3;
    private float diz3;
    private bool deathTime;
    private float deathAP;
    private bool enemyBreaker;
    private bool breaker;
    private bool friendBreaker;
    private bool colA = false;
    private Transform p1;
    private Transform p2;
    private Transform p3;
    private Transform p4;
    private GameObject trailCollider;
    private int debugSword;
    private bool debugBool;
    private bool way1 = false;
    private bool way2 = false;
    private EnemyAI.EnemyHealth eneHealth1;
    private bool way3 = false;
    private bool way4 = false;
    private bool turning;
    private float idleTime;
    private float damOne;
    private bool bigDamage;
    private float fallTime;
    private GameObject dummySword1;
    private GameObject dummySword2;
    private float playerAP1;
    private float playerAP2;
    private float enemyDP;
    /// <summary>
    /// Set by a TSword hit and cleared five seconds later by the Stop coroutine. While it is true,
    /// Update does not switch the agent back on.
    /// </summary>
    private bool stop;
    private bool frontWall;
    private GameObject enemyObj;
    private float attackM;
    [SerializeField] private float walkSpeed = 1f;
    [SerializeField] private float walkStepLength = 1.5f;
    [SerializeField] private float runSpeed = 3f;
    [SerializeField] private float runStepLength = 1.2f;
    [SerializeField] private float sprintSpeed = 5f;
    [SerializeField] private float sprintStepLength = 1f;
    [SerializeField] private float stepInterval = 5f;
    [SerializeField] private float rotateSpeed = 5f;

    [SerializeField] private bool canCrouch = true;
    [SerializeField] private float crouchSpeed = 1.5f;
    [SerializeField] private float crouchStepLength = 2f;

    //位置を変更する間隔の秒数を指定
    [SerializeField] private float changePositionDelay = 3f;

     //止める距離を指定
    [SerializeField] private float stoppingFollowDistance = 3f;

    //徒歩で追いかける距離を指定
    [SerializeField] private float followWalkDistance = 5f;

    //走って追いかける距離を指定
    [SerializeField] private float followRunDistance = 7f;

    //全力疾走で追いかける距離を指定
    [SerializeField] private float followSprintDistance = 11f;

    //射撃を開始する距離を指定
    [SerializeField] private float maxShoothingDistance = 10f;

    //射撃を停止する距離を指定
    [SerializeField] private float minShoothingDistance = 3f;


    /// <summary>
    /// While the controller is airborne, this is applied as a one-frame drop rather than as an
    /// acceleration: at a delta time of 0.016 the Move call asks for about 16 units down, and the
    /// controller stops at the first collider below.
    /// </summary>
    private float gravity = 1000.0f;

    public bool canBeJustDodged = false;

    public float rayLength = 8f;
    private float destroyTime;
    private bool inJustDodge = false;
    

    public float dodgeDistance = 3f;
    public float changeDirectionIntervalMin = 2f; // 進行方向を変更するまでの最小時間
    public float changeDirectionIntervalMax = 3f; // 進行方向を変更するまでの最大時間

    public float attackRange = 3f;
    /// <summary>
    /// Holds only "Right" or "Left". DodgeRoutine re-rolls it 50/50 after each wait and uses it to
    /// flip the strafe direction.
    /// </summary>
    private string currentDirection = "Right";

    public float reactRange = 3.5f;
    public float attackInterval = 2f;

    public LayerMask wallLayer;
    public float dodgeChance = 0.5f; // 回避する確率
    public float guardChance = 0.3f; // ガードする確率

    /// <summary>
    /// Holds the time the last AttackCombo finished, so attackInterval counts from the end of a
    /// combo rather than from its start.
    /// </summary>
    private float lastActionTime = 0;

    /// <summary>
    /// AttackCombo, Dodge and Guard set this flag. While it is true, FixedUpdate still turns toward
    /// the target but then returns before chasing or starting a combo. The coroutines clear it when
    /// they finish, and AttackDelay, FireDelay and HitStun also clear it.
    /// </summary>
    private bool isBusy;
    private bool isHitStunned;
    private float lastAttackTime;
    private bool isDodging;
    private bool isAttacking;
    private GameObject[] junkP;
    private bool inSpecial;
    /// <summary>
    /// Height taken on the latest grounded frame. Update and LateUpdate write it back every frame,
    /// grounded or not, and it is 0 until the first grounded frame.
    /// </summary>
    private float positionY;




    // Start is called before the first frame update
    protected virtual void Start()
    {
        // Components are fetched once here. A scene object named exactly "GameManager" must exist,
        // or the GetComponent call on the next line throws.
        eneHealth1 = GetComponent<EnemyHealth>();
        chara = GetComponent<CharacterController>();
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
        anim = GetComponent<Animator>();
        navMeshAgent = GetComponent<NavMeshAgent>();
        audioSource = GetComponent<AudioSource>();

        // The name test is exact, so only an object named "Golem" gets sword references. On every
        // other object sword and swordB2 stay null, which the null checks in BoxOn, BoxOff, BoxOn2
        // and BoxOff2 allow for.
        if(this.gameObject.name == "Golem")
        {
            // Each path must exist under this transform, since Find returns null for a missing
            // path and the .gameObject access then throws.
            sword = this.transform.Find("Root/Hips/Spine/Chest/Scapula_R/Shoulder_R/Elbow_R/Hand_R/Cube").gameObject;
            swordB = sword.GetComponent<BoxCollider>();
            dummySword1 = this.transform.Find("Root/Hips/Spine/Chest/Scapula_R/Shoulder_R/Elbow_R/Hand_R/Sword").gameObject;
            // Blade colliders start disabled, so they only hit between BoxOn and BoxOff, or
            // between BoxOn2 and BoxOff2.
            swordB.enabled = false;

            sword2 = this.transform.Find("Root/Hips/Spine/Chest/Scapula_L/Shoulder_L/Elbow_L/Hand_L/Cube").gameObject;
            swordB2 = sword2.GetComponent<BoxCollider>();
            swordB2.enabled = false;
            dummySword2 = this.transform.Find("Root/Hips/Spine/Chest/Scapula_L/Shoulder_L/Elbow_L/Hand_L/Sword").gameObject;
        }
        // The loop never exits on its own, so it runs until this object is destroyed or
        // deactivated.
        StartCoroutine(DodgeRoutine());
    }
    public bool FrontWall()
    {
        return frontWall;
    }
    public void ThrowOff()
    {
        
        
    }
    public void DodgeP()
    {
       

    }

    void Update()
    {

        // While the controller is airborne it falls every frame; once it is grounded it does not
        // move vertically here.
        if (!chara.isGrounded)
        {
            mov = Vector3.zero;
            mov.y -= gravity;
            chara.Move(mov * Time.deltaTime);
        }


        if (chara.isGrounded)
        {
            // A Rigidbody is required here, because GetComponent returns null without one and the
            // next line throws. Making it kinematic keeps physics from moving the body while the
            // CharacterController and agent position it.
            Rigidbody rb = GetComponent<Rigidbody>();
            rb.useGravity = false; // 重力を無効にする
            rb.isKinematic = true; // Kinematicを有効にする

            positionY = transform.position.y;
            // While a TSword freeze holds stop, the agent stays off.
            if (stop == false)
            {
                navMeshAgent.enabled = true;
            }
        }

        // 位置を固定
        Vector3 newPosition = transform.position;
        // This pin runs on every frame, so any vertical change the agent or the gravity step made
        // this frame is undone unless the object is grounded and positionY has just been
        // refreshed.
        newPosition.y = positionY;
        transform.position = newPosition;


       // Hit point half a unit above the pivot. EnemyHit and OnParticleCollision pass it to
       // EnemyHealth as the impact position.
       bloodPos = transform.position + new Vector3(0f, 0.5f, 0f);


    }

    void LateUpdate()
    {
        // Only objects named "Demon(Clone)" run this. Because LateUpdate follows every Update, it
        // repeats the height pin on both the agent's next position and the transform after the
        // frame's movement.
        if (this.gameObject.name == "Demon(Clone)")
        {
            // NavMeshAgentの移動先をY軸固定
            Vector3 adjustedPosition = navMeshAgent.nextPosition;
            adjustedPosition.y = positionY;
            navMeshAgent.nextPosition = adjustedPosition;

            // NavMeshAgentのbaseOffsetをY軸固定
            navMeshAgent.baseOffset = positionY - navMeshAgent.nextPosition.y;

            // 自身のTransformのY座標を固定
            Vector3 fixedPosition = transform.position;
            fixedPosition.y = positionY;
            transform.position = fixedPosition;
        }

    }

    public void EDodge()
    {
        canBeJustDodged = true;
    }
    public void DDodge()
    {
        canBeJustDodged = false;
    }

    /// <summary>
    /// Each pass acts on the current target and then waits a random 2 to 3 seconds before flipping
    /// currentDirection. With no target it only waits.
    /// </summary>
    private IEnumerator DodgeRoutine()
    {
        while (true)
        {
            if (enemyTarget != null)
            {
                // Straight-line distance, including height. For objects other than
                // "BigEnemy(Clone)" the strafe only happens beyond attackRange, which is 3 by
                // default; inside that range the strafe animator bools are cleared.
                float distanceToPlayer = Vector3.Distance(transform.position, enemyTarget.position);
                if(this.gameObject.name != "BigEnemy(Clone)")
                {
                    if (distanceToPlayer > attackRange)
                    {
                        // プレイヤーが攻撃範囲外にいる場合、回避行動は行わず通常の移動を継続
                        // プレイヤーに対する方向を計算
                        Vector3 directionToPlayer = enemyTarget.position - transform.position;
                        directionToPlayer.y = 0; // Y軸は無視
                        directionToPlayer.Normalize();

                        // 左右どちらに移動するか決定
                        Vector3 directionToMove = Vector3.Cross(Vector3.up, directionToPlayer); // 左右方向を計算
                        if (currentDirection == "Left")
                        {
                            directionToMove = -directionToMove; // 左方向ならば反転
                        }

                        // 移動先を決定
                        Vector3 destination = transform.position + directionToMove * dodgeDistance;

                        // NavMeshAgentに移動先を設定して移動
                        if (navMeshAgent.isOnNavMesh)
                        {
                            // FixedUpdate also calls SetDestination toward the target whenever it
                            // chases, and the agent follows the most recent destination.
                            navMeshAgent.SetDestination(destination);
                        }

                        // アニメーションの更新
                        anim.SetBool("Right", currentDirection == "Right");
                        anim.SetBool("Left", currentDirection == "Left");


                    }
                    else
                    {
                        anim.SetBool("Right",false);
                        anim.SetBool("Left",false);
                    }

                }
                else
                {
                    // BigEnemy branch. Within 10 units there is a 10% chance per pass of calling
                    // UpdateAttack, and the strafe bools are cleared first.
                    if(distanceToPlayer <= 10){
                        anim.SetBool("Right",false);
                        anim.SetBool("Left",false);
                        int rnd = UnityEngine.Random.Range(0,100);
                        Debug.Log("ATTACKA");
                        if(rnd < 10){
                            UpdateAttack();
                        }

                    }
                    // The strafe band is strictly between 1 and 13. At exactly 1 or 13, or beyond,
                    // the else branch runs instead.
                    if (distanceToPlayer > 1 && distanceToPlayer < 13)
                    {
                        // プレイヤーに対する方向を計算
                        Vector3 directionToPlayer = enemyTarget.position - transform.position;
                        directionToPlayer.y = 0; // Y軸は無視
                        directionToPlayer.Normalize();

                        // 左右どちらに移動するか決定
                        Vector3 directionToMove = Vector3.Cross(Vector3.up, directionToPlayer); // 左右方向を計算
                        if (currentDirection == "Left")
                        {
                            directionToMove = -directionToMove; // 左方向ならば反転
                        }

                        // 移動先を決定
                        Vector3 destination = transform.position + directionToMove * dodgeDistance;

                        // NavMeshAgentに移動先を設定して移動
                        if (navMeshAgent.isOnNavMesh)
                        {
                            navMeshAgent.SetDestination(destination);
                        }

                        // アニメーションの更新
                        anim.SetBool("Right", currentDirection == "Right");
                        anim.SetBool("Left", currentDirection == "Left");
                    }
                    else
                    {
                        anim.SetBool("Right",false);
                        anim.SetBool("Left",false);
                        // Inside the else branch the distance is either at most 1 or at least 13,
                        // so this roll only fires when the target is within 1 unit. Out of 0 to
                        // 99, a roll of 0 to 9 attacks and 10 to 19 starts a back walk. At 0.5
                        // units the earlier 10-unit roll also applies, so one pass can call
                        // UpdateAttack twice.
                        if(distanceToPlayer < 8 )
                        {
                            int rnd = UnityEngine.Random.Range(0,100);
                            if(rnd < 10 ){
                                UpdateAttack();
                            }
                            if(rnd >= 10 && rnd < 20)
                            {
                                // Nothing here schedules BackEnd. While backWalk stays true,
                                // FixedUpdate keeps shieldOK false.
                                backWalk = true;
                                anim.SetBool("Back", true);

                            }
                        }
                    }
                }
                
            }
            // The float overload returns a value anywhere from 2 to 3 inclusive with the defaults.
            // The direction re-rolls only after the wait, so the first pass always strafes
            // "Right".
            yield return new WaitForSeconds(Random.Range(changeDirectionIntervalMin, changeDirectionIntervalMax));
            currentDirection = Random.value > 0.5f ? "Right" : "Left";
        }
    }

    /// <summary>
    /// Runs once per physics step. The order matters: death check, target timeout and re-pick, wall
    /// probe, turning, the isBusy early return, combo start, chase, guard-flag updates, agent halt,
    /// then UpdateAIStates.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        // The golem's own health tells whether it is dead. A dead golem only plays its death, as
        // FriendBrainNew's NPCs do, so it neither chases nor starts another attack.
        killOnce = eneHealth1.KillOnce();
        if (killOnce == true)
        {
            anim.SetTrigger("Death");
            return;
        }
        if(enemyTarget != null)
        {
            // In FixedUpdate, deltaTime is the fixed step, so at 0.02 a target is held for about
            // 300 steps before it is dropped. Then a coin flip re-picks from "Friend"-tagged
            // objects (SearchEnemy2) or "Enemy"-tagged objects (SearchEnemy3).
            fallTime += Time.deltaTime;
            if(fallTime > 6)
            {
                fallTime = 0;
                enemyTarget = null;

                if(Random.Range(0,2) == 0)
                {
                    SearchEnemy2();
                }
                else
                {
                    SearchEnemy3();
                }
            }
        }

        float rayDistance = 5f; // レイの距離
        Vector3 rayOrigin = transform.position + Vector3.up * 0.5f; // 少し上から発射
        
        RaycastHit hit;
        // The ray starts half a unit up and hits anything within 5 units ahead, apart from
        // colliders it starts inside. A hit stops the walk bool and begins a two-second side-step
        // that RightEnd or LeftEnd ends.
        if (Physics.Raycast(rayOrigin, transform.forward, out hit, rayDistance))
        {
            int rndA = Random.Range(0,2);
            anim.SetBool("Walk",false);
            // If the roll picks right but a right step is already running, control falls to the
            // left branch. If both are running, neither restarts.
            if(rndA == 0 && rightWalk == false)
            {
                rightWalk = true;
                anim.SetBool("Right", true);
                Invoke("RightEnd", 2);
            }
            else if(leftWalk == false)
            {
                leftWalk = true;
                anim.SetBool("Left", true);
                Invoke("LeftEnd", 2);
            }

            // Debug用
            Debug.Log("前方にオブジェクト検出: " + hit.collider.name);
        }
        else
        {
            Debug.DrawRay(rayOrigin, transform.forward * rayDistance, Color.green);
        }

        // Fills an empty target on the same step. SearchEnemy3 leaves it null when no
        // "Enemy"-tagged object exists, so the chase below is skipped.
        if(!enemyTarget)
        {
            if(Random.Range(0,2) == 0)
            {
                SearchEnemy2();
            }
            else
            {
                SearchEnemy3();
            }
        }

        Debug.Log(enemyTarget);

        //プレイヤーへの方向を追わせる
        if (enemyTarget != null)
        {
            // Slerp covers a fixed fraction of the remaining angle each step: with the default
            // rotateSpeed of 5 and a step of 0.02, that is 10%. The look vector includes height,
            // so a target above or below also tilts the body.
            Quaternion newRotation = Quaternion.LookRotation(enemyTarget.transform.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, Time.deltaTime * rotateSpeed);
        }


        if(isBusy){
            return;
        }

        // Example: at 2.5 units with the default range of 3, a combo starts only if at least 2
        // seconds have passed since the last one ended. The return skips chasing for this step.
        if(enemyTarget != null && Vector3.Distance(transform.position, enemyTarget.transform.position) <= attackRange && Time.time - lastActionTime >= attackInterval){

                // 攻撃行動をとる
                StartCoroutine(AttackCombo());
            return;
        }
        

        // Chasing yields to the side-step, so the agent keeps whatever destination it had while a
        // right or left step is running.
        if (enemyTarget != null && rightWalk == false && leftWalk == false)
        {
            anim.SetBool("Walk", true);

            // An agent switched off (a TSword freeze, or before the first grounded frame) takes no
            // orders.
            if (navMeshAgent.isOnNavMesh)
            {
                navMeshAgent.isStopped = false;
                navMeshAgent.SetDestination(enemyTarget.position);
            }
        }
        else 
        {
            anim.SetBool("Walk", false);
        }

        AnimatorClipInfo[] clipInfo = anim.GetCurrentAnimatorClipInfo(0);
        if (clipInfo.Length != 0)
        {
            // The base-layer clip name decides guarding: any of these guard clips turns shieldOK
            // on for this step.
            if (clipInfo[0].clip.name == "Block" || clipInfo[0].clip.name == "TwinSword_Defense_Loop_Root" || clipInfo[0].clip.name == "NPS_Warr_shield_block" || clipInfo[0].clip.name == "BlockIdle" || clipInfo[0].clip.name == "ARPG_Halberd_Guard")
            {
                shieldOK = true;
            }
            // This hit-reaction clip cancels an attack and disables both blade colliders on every
            // step it plays.
            if (clipInfo[0].clip.name == "Sword_Hit_R_2")
            {
                fireOK = false;
                BoxOff();
                BoxOff2();
            }
        }

        // This runs after the clip check, so a guard clip playing during a side-step or dodge
        // still leaves shieldOK false.
        if (fireOK!= false || dodgeOK != false || dodgeROK != false || dodgeLOK != false || backWalkR != false || backWalkL != false || backWalk != false || foward != false || rightWalk != false || leftWalk != false)
        {
            shieldOK = false;
        }

        // These assignments replace the serialized values on every step: UpdateAttack reaches 4
        // units for most objects and 16 for "BigEnemy(Clone)".
        if (this.gameObject.name != "BigEnemy(Clone)")
        {
            maxShoothingDistance = 4;
           
        }
        else
        {
            maxShoothingDistance = 16;
        }

       
        minShoothingDistance = 0;

        // An object carrying the searched tag could pick itself. Clearing the target here lets the
        // next step search again.
        if(enemyTarget == gameObject.transform){
            enemyTarget = null;
        }
        
        if (navMeshAgent.enabled == true)
        {
            //プレイヤー検知したら
            if (fireOK == true || shieldOK == true)
            {
                // A guarding or attacking object stands still. The isOnNavMesh check avoids
                // setting isStopped on an agent that has no NavMesh position.
                if (navMeshAgent.isOnNavMesh)
                {
                    navMeshAgent.isStopped = true;
                }
                anim.SetBool("Walk", false);
            }
        }
        
        UpdateAIStates();
        
    }

    private void TryReactToPlayer()
    {

        // ダメージを受けていない（防御不可能な）通常攻撃を受けたら、ドッジするかガードする
        float rnd = UnityEngine.Random.value;

        // Random.value lies in [0, 1], so the split is 40% dodge, 30% guard and 30% no reaction.
        if(rnd < 0.4f){
            // ドッジ
            StartCoroutine(Dodge());
        }else if(rnd < 0.7f){
            // ガード
            StartCoroutine(Guard());
        }
        
    }

    public void EnemyNext()
    {
        // Same coin flip between the "Friend" search and the "Enemy" search that FixedUpdate uses.
        if (Random.Range(0, 2) == 0)
        {
            SearchEnemy2();
        }
        else
        {
            SearchEnemy3();
        }
    }

    /// <summary>
    /// Holds isBusy for the whole combo and resumes the agent at the end. If the awaited animator
    /// state never appears, isBusy stays set until AttackDelay or FireDelay clears it.
    /// </summary>
    IEnumerator AttackCombo(){

        isBusy = true;

        anim.SetBool("Walk",false);

        if (navMeshAgent.isOnNavMesh)
        {
            navMeshAgent.isStopped = true;
        }

        // An int range of 0 to 9 gives 10% "Combo", 10% "Combo2" and 80% the fire chain.
        int rnd = Random.Range(0, 10);
        if (rnd == 0) 
        {
            anim.SetTrigger("Combo");
            // The trigger takes effect on a later frame, and a looping state such as idle may
            // already be past its first cycle. So this first waits for a state in its first cycle
            // (the combo, once it has started), then for the base-layer state to finish once.
            yield return new WaitUntil(() => anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f);
            yield return new WaitUntil(() => anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f);
        }
        else if(rnd == 1)
        {
            anim.SetTrigger("Combo2");
            yield return new WaitUntil(() => anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f);
            yield return new WaitUntil(() => anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f);
        }
        else{
            int maxFireCount = 3;
            int currentFireCount = 1;

            anim.SetTrigger("Fire");
            
            // The count starts at 1 for the first trigger, so the loop re-triggers twice, firing
            // three times in all. Each re-trigger waits until a state tagged "Fire" is halfway
            // through.
            while(currentFireCount < maxFireCount){
                yield return new WaitUntil(() => anim.GetCurrentAnimatorStateInfo(0).IsTag("Fire") && anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.5f);

                anim.SetTrigger("Fire");
                currentFireCount++;
                // A short pause after each re-trigger, before the next halfway check is made.
                yield return new WaitForSeconds(0.05f);
            }

            // The combo is over only when a "Fire"-tagged state completes one cycle.
            yield return new WaitUntil(() => anim.GetCurrentAnimatorStateInfo(0).IsTag("Fire") && anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f);
        }

        if (navMeshAgent.isOnNavMesh)
        {
            navMeshAgent.isStopped = false;
        }

        lastActionTime = Time.time;

        isBusy = false;
    }

    IEnumerator Dodge(){
        isBusy = true;

        if (navMeshAgent.isOnNavMesh)
        {
            navMeshAgent.isStopped = true;
        }

        // The int range of 0 to 2 picks one of three dodge states with equal odds. CrossFade jumps
        // straight to the state with a 0.2-second blend, with no trigger involved.
        int rndA = Random.Range(0,3);
        if(rndA == 0){
            anim.CrossFade("Dodge", 0.2f);
        }
        if(rndA == 1){
            anim.CrossFade("DodgeR", 0.2f);
        }
        if(rndA == 2){
            anim.CrossFade("DodgeL", 0.2f);
        }

        // isBusy is released after 0.3 seconds whether or not the dodge clip has finished.
        yield return new WaitForSeconds(0.3f);

        isBusy = false;
    }

    IEnumerator Guard(){
        isBusy = true;

        if (navMeshAgent.isOnNavMesh)
        {
            navMeshAgent.isStopped = true;
        }

        anim.SetTrigger("Shield");
        // Guarding holds isBusy for half a second. The agent stays stopped afterwards until
        // something resumes it, such as the chase in FixedUpdate.
        yield return new WaitForSeconds(0.5f);

        isBusy = false;
    }

    IEnumerator HitStun(){
        isHitStunned = true;

        if (navMeshAgent.isOnNavMesh)
        {
            navMeshAgent.isStopped = true;
        }

        // Besides ending the short stun, this releases isBusy, which cuts short any coroutine that
        // set it.
        yield return new WaitForSeconds(0.1f);
        isHitStunned = false;
        isBusy = false;
    }

    public void Effect()
    {
        // No crack effect while a hit is latched. Otherwise the effect spawns at effectPoint and
        // is destroyed after 2 seconds.
        if(damageOnce == true)
        {
            return;
        }

        GameObject crack = Instantiate(crackEffect, effectPoint.transform.position, effectPoint.transform.rotation);
        Destroy(crack, 2f);
    }

    public bool Sword1()
    {
        return colA;
    }

    public GameObject Rooter()
    {
        return rooter;
    }

    public bool Breaker()
    {
        return enemyBreaker;
    }
    public void Reaction()
    {
        anim.SetTrigger("React");
    }
    
    public float AttackReturn()
    {

        return enemyAttackPoint;
    }

    public void BBoxOn()
    {
        // Both flags move together, so Sword1 and Breaker always report the same value.
        enemyBreaker = true;
        colA = true;
    }

    public void BBoxOff()
    {
        enemyBreaker = false;
        colA = false;
    }

    public float DefenseReturn()
    {
        return enemyDefenseP;
    }

    public void WallStop1(bool colliding)
    {
        // Only "Friend"-tagged objects store the wall-contact state.
        if(gameObject.tag == "Friend")
        {
            wallCol1 = colliding;
        }
    }

    public void WallStop2(bool colliding)
    {
        
    }

    public void DamageAnim()
    {
        anim.SetTrigger("Damage");
        return;
    }

    public void AttackDelay()
    {
        // Same steps as FireDelay: cancels the attack, turns both blade colliders off and frees
        // isBusy so FixedUpdate can act on its next step.
        fireOK = false;
        BoxOff();
        BoxOff2();
        isBusy = false;
    }

    void RightEnd()
    {
        // Each of these end methods clears all five directional animator bools but resets only its
        // own walk flag. Ending one side-step therefore stops the animation of any other step that
        // is still flagged.
        anim.SetBool("Right", false);
        anim.SetBool("Left", false);
        anim.SetBool("Back", false);
        anim.SetBool("BackL", false);
        anim.SetBool("BackR", false);
        rightWalk = false;
    }

    void LeftEnd()
    {
        anim.SetBool("Right", false);
        anim.SetBool("Left", false);
        anim.SetBool("Back", false);
        anim.SetBool("BackL", false);
        anim.SetBool("BackR", false);
        leftWalk = false;
    }

    void BackEnd()
    {
        anim.SetBool("Right", false);
        anim.SetBool("Left", false);
        anim.SetBool("Back", false);
        anim.SetBool("BackL", false);
        anim.SetBool("BackR", false);
        backWalk = false;
    }

    void BackEndR()
    {
        anim.SetBool("Right", false);
        anim.SetBool("Left", false);
        anim.SetBool("Back", false);
        anim.SetBool("BackL", false);
        anim.SetBool("BackR", false);
        backWalkR = false;
    }
    void BackEndL()
    {
        anim.SetBool("Right", false);
        anim.SetBool("Left", false);
        anim.SetBool("Back", false);
        anim.SetBool("BackL", false);
        anim.SetBool("BackR", false);
        backWalkL = false;
    }

    public void BlockAnim()
    {
        anim.SetTrigger("Block");
    }

    public bool FireOK()
    {
        return fireOK;
    }

    public bool ShieldOK()
    {
        return shieldOK;
    }

    public void SwordP()
    {
        audioSource.PlayOneShot(swordSwingSound);
    }

    public void FootP()
    {
        // Plays from a temporary source at this position at volume 2, so the sound is not tied to
        // this object's AudioSource.
        AudioSource.PlayClipAtPoint(footSound, transform.position, 2f);
    }
    public void SBoxOff()
    {
        shieldOK = false;
    }

    public void SBoxOn()
    {
        shieldOK = true;
    }
    public void BoxOff()
    {
        // The null checks let objects without blades, anything not named "Golem", call these
        // safely.
        if(sword != null)
        {
            swordB.enabled = false;
        }
        if(sword3 != null)
        {
            swordB3.enabled = false;
        }
        
    }

    public void EFF3()
    {
    }

    public void BashReact()
    {
        anim.SetTrigger("BashR");
    }

    public void BoxOn()
    {
        if (sword != null)
        {
            swordB.enabled = true;
        }
        if (sword3 != null)
        {
            swordB3.enabled = true;
        }
    }

    public void BoxOn2()
    {
        if(swordB2 != null)
        {
            swordB2.enabled = true;
        }
    }
    public void BoxOff2()
    {
        if(swordB2 != null)
        {
            swordB2.enabled = false;
        }
       
    }

    //シールド展開終了によりシールドオフ
    void ShieldDelay()
    {
        shieldOK = false;
    }
    void KickDelay()
    {
        kickOK = false;
    }

    public void FootBOff(){
        footB.enabled = false;
    }

    public void FootBOn()
    {
        footB.enabled = true;
    }

    public void JumpA()
    {
        anim.SetTrigger("Jump2");
    }

    public void DamageOff()
    {
        damageOnce = false;
    }

    void DamageDelay()
    {
        damageOnce = false;
    }
    public BoxCollider ShieldB()
    {
        return shieldB;
    }
    public void ShieldE()
    {
        //盾判定
        shieldOK = false;
        if (shieldB != null)
        {
            // Only "Enemy"- or "Friend"-tagged objects lose the shield collider. Any other tag
            // keeps it enabled while the guard flag is still cleared.
            if (gameObject.CompareTag("Enemy") || gameObject.CompareTag("Friend"))
            {
                shieldB.enabled = false;
            }
        }
        SBoxOff();
    }
    void DodgeDelayR()
    {
        dodgeROK = false;
    }
    void DodgeDelayL()
    {
        dodgeLOK = false;
    }
    void FowardDelay()
    {
        foward = false;
    }

    public bool Attack()
    {
        return fireOK;
    }

    void DodgeDelay()
    {
        dodgeOK = false;
    }
    void FireDelay()
    {
        fireOK = false;
        BoxOff();
        BoxOff2();
        isBusy = false;
    }

    public bool Shield()
    {
        return shieldOK;
    }

    public void BackA()
    {
        // Clears the walk flags but not the animator bools, which stay as they are until an end
        // method runs.
        backWalk = false;
        backWalkL = false;
        backWalkR = false;
        leftWalk = false;
        rightWalk = false;
    }

    void SearchEnemy()
    {
        //Junk探す。タグはGameManager管理

        foreach (GameObject junk in junkP)
        {
            if (junk != null)
            { 
                // nearDis is not reset in this method, so the comparison starts from whatever
                // distance the last search left behind.
                tmpDis = Vector3.Distance(junk.transform.position, transform.position);
            }
            if (nearDis == 0 || nearDis > tmpDis)
            {
                nearDis = tmpDis;
                aimTarget2 = junk.transform;
                enemyTarget2 = aimTarget2;
            }
        }
        
    }


    void SearchHouse()
    {
        // The int range of 0 to 29 searches "House"-tagged objects 29 times in 30, and clears the
        // target once in 30.
        if(UnityEngine.Random.Range(0,30) != 0)
        {
            if (GameObject.FindGameObjectsWithTag("House").Length != 0)
            {
                foreach (GameObject house in GameObject.FindGameObjectsWithTag("House"))
                {
                    if (house != null)
                    {
                        tmpDis = Vector3.Distance(house.transform.position, transform.position);
                    }
                    if (nearDis == 0 || nearDis > tmpDis)
                    {
                        nearDis = tmpDis;
                        aimTarget = house.transform;
                        enemyTarget = aimTarget;
                    }
                    
                }
                
            }
        
        }
        else
        {
            enemyTarget = null;
        }
    }

    void SearchEnemy2()
    {
        // Resetting nearDis makes the first candidate win. For example, "Friend" objects at 4 and
        // then 2.5 units give nearDis 4 and then 2.5, leaving the second as the target.
        nearDis = 0;
        int friendCount =  GameObject.FindGameObjectsWithTag("Friend").Length;
        // The int range of 0 to 19 searches "Friend"-tagged objects 19 times in 20. A roll of 0
        // targets actor instead. With no "Friend" objects the target stays as it was.
        if (UnityEngine.Random.Range(0, 20) != 0)
        {
            
            if (friendCount != 0)
            {
                foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Friend"))
                {
                    tmpDis = Vector3.Distance(enemy.transform.position, transform.position);
                    if (actor != null)
                    {
                        playerDistance = Vector3.Distance(actor.transform.position, transform.position);
                    }
                    // A nearDis of 0 means no candidate yet. A candidate at exactly distance 0
                    // keeps that slot open, so the next one replaces it. This object, which may
                    // carry the searched tag, is never a candidate.
                    if ((nearDis == 0 || nearDis > tmpDis) && enemy != gameObject)
                    {
                        nearDis = tmpDis;

                        player = enemy;
                        aimTarget = player.transform;
                        enemyTarget = aimTarget;
                    }
                }
            }
        }
        else
        {
            // If actor is null, aimTarget keeps its value from an earlier search and becomes the
            // target again.
            player = actor;
            if (player != null)
            {
                aimTarget = player.transform;
            }
            enemyTarget = aimTarget;
        }
    }

    void SearchEnemy3()
    {
        // Picks the nearest "Enemy"-tagged object other than this one, and clears the target when
        // none exist.
        nearDis = 0;
        if (GameObject.FindGameObjectsWithTag("Enemy").Length != 0)
        {
            foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
            {
                tmpDis = Vector3.Distance(enemy.transform.position, transform.position);
                if (actor != null)
                {
                    playerDistance = Vector3.Distance(actor.transform.position, transform.position);
                }
                if ((nearDis == 0 || nearDis > tmpDis) && enemy != gameObject)
                {
                    nearDis = tmpDis;

                    player = enemy;
                    aimTarget = player.transform;
                    enemyTarget = aimTarget;
                }
            }
        }
        else
        {
            enemyTarget = null;
        }
    }

    protected virtual void UpdateAIStates()
    {
        if (killOnce == true)
        {
            anim.SetTrigger("Death");
            return;
        }


        if (enemyTarget != null) //プレイヤーが死んでいないとき
        {
            UpdateFollow();

        }
        else
        {
            // With no target the agent speed falls back to the run speed.
            navMeshAgent.speed = runSpeed;
        }

        // A "Friend"-tagged object with no player reference searches "Enemy"-tagged objects on
        // every step until it finds one.
        if(player == null && gameObject.CompareTag("Friend"))
        {
            SearchEnemy3();
        }
        
    }

   protected virtual void UpdateFollow()
    {
        if (killOnce == true)
        {
            anim.SetTrigger("Death");
            return;
        }


        if (enemyTarget == null || !navMeshAgent.enabled) return;

        // The speed is chosen by distance band. With the defaults of 5, 7 and 11: 4 units gives
        // walk speed 1, 6 units gives run speed 3, and 9 units gives sprint speed 5. At 12 units
        // no band matches and the previous speed stays.
        distance = Vector3.Distance(transform.position, enemyTarget.position);

        //NavMeshAgentの停止距離にインスペクターで指定された距離を指定
        navMeshAgent.stoppingDistance = stoppingFollowDistance;


        //プレイヤーとの距離が、歩いて追いかける距離以下なら、移動速度を歩く速さに変える
        if (distance <= followWalkDistance)
        {
            navMeshAgent.speed = walkSpeed;
        }
        //プレイヤーとの距離が、走って追いかける距離以下なら、移動速度を走る速さに変える
        else if (distance <= followRunDistance)
        {
            navMeshAgent.speed = runSpeed;
        }
        //プレイヤーとの距離が、全力疾走で追いかける距離以下なら、移動速度を全力の速さに変える
        else if (distance <= followSprintDistance)
        {
            navMeshAgent.speed = sprintSpeed;
        }

        // These early returns decide only whether the final re-search runs, since nothing else
        // follows them.
        if (gameObject.CompareTag("Friend") && player == actor)
        {
            return;
        }
        if (player != null && gameObject.CompareTag("Enemy") && player.CompareTag("Dummy"))
        {
            return;
        }
        if (player == null && gameObject.CompareTag("Friend"))
        {
            SearchEnemy3();
        }
    }

    public void DodgeDelay1()
    {
    }

    public void BodyA()
    {
    }

    public void DodgeN()
    {
    }

    public void UpdateAttack()
    {
        if (killOnce == true)
        {
            anim.SetTrigger("Death");
            return;
        }

        //ターゲット（プレイヤー）の方角を向く
        if(enemyTarget == null)
        {
            return;
        }
        // The turn is applied twice per call, here and again below, each time moving rotateSpeed
        // times deltaTime of the remaining angle. When called from DodgeRoutine, deltaTime is the
        // frame time.
        if (fireOK == false)
        {
            Vector3 direction = enemyTarget.position - transform.position;
            Quaternion newRotation = Quaternion.LookRotation(direction);
            transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, Time.deltaTime * rotateSpeed);
        }
            


        //プレイヤーとの距離を計算
        Vector3 mov2 = enemyTarget.position - transform.position;
        var distance = mov2.magnitude;

        if (fireOK == false)
        {
            Quaternion newRotation = Quaternion.LookRotation(mov2);
            transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, Time.deltaTime * rotateSpeed);
        }


        //プレイヤーとの距離が射撃を開始する距離以上なら関数終了
        if (distance > maxShoothingDistance) return;

            if (attackOK == true && fireOK == false && shieldOK == false && dodgeOK == false)
            {
                // 0 ~ 99の乱数
                int random = UnityEngine.Random.Range(0, 100);
                // Only when attackOK is set: rolls 0 to 29 guard and stop the agent, rolls 30 to
                // 59 end the call, and the rest fall through.
                if(random < 30)
                {
                    navMeshAgent.isStopped = true;
                    anim.SetTrigger("Shield");
                    shieldOK = true;
                    return;
                }
                else if(random < 60)
                {
                    Random.Range(0, 3);
                    return;
                }
            }

            //シールド防御・攻撃をランダムでする
            if (fireOK == false && shieldOK == false && dodgeOK == false)
            {
                // 0 ~ 99の乱数
                int random = UnityEngine.Random.Range(0, 100);
                // Rolls 0 to 49 start a combo (50%), 50 to 69 raise the guard (20%), and 70 to 99
                // do nothing.
                if(random < 50)
                {
                    StartCoroutine(AttackCombo());
                }
                else if(random < 70)
                {
                    anim.SetTrigger("Shield");
                    shieldOK = true;
                }
            }

    }

    private void OnTriggerEnter(Collider other)
    {
        // A dead "Enemy"-tagged object re-fires the death trigger and ignores the hit. Other tags
        // carry on even when dead.
        if (gameObject.CompareTag("Enemy"))
        {
            if(killOnce == true)
            {
                anim.SetTrigger("Death");
                return;
            }
        }

        if (other.gameObject.tag == "PMissile")
        {
            Debug.Log("HIT");
            // An unguarded missile hit passes the damage to EnemyHealth. A guarded one spawns a
            // spark, plays the block reaction and makes no damage call.
            if (damageOnce == false && shieldOK == false)
            {
                damageOnce = true;

                GetComponent<EnemyAI.EnemyHealth>().TakeDamage(other.transform.position, other.transform.position, 2.0f, other, null);

                way1 = false;
                Invoke("DamageDelay", 0.2f);
            }
            else if (damageOnce == false && shieldOK == true)
            {
                damageOnce = true;

                GameObject bladeEffects = Instantiate(bladeEffect, other.gameObject.transform.position, transform.rotation);
                Destroy(bladeEffects, 0.8f);

                anim.SetTrigger("SDamage");
                audioSource.PlayOneShot(blockSound);


                way1 = false;

                Invoke("DamageDelay", 0.2f);
            }
        }
        if (other.gameObject.tag == "Mine" && damageOnce == false)
        {
            //地雷設置の場合は100%
            damageOnce = true;
            anim.SetTrigger("Damage");
            ene = GetComponent<EnemyHealth>();

            // Destroy is deferred to the end of the frame, so other.transform is still readable in
            // the damage call below.
            Destroy(other.gameObject);
            // Damage is half the difference between the playerAP and enemyDP fields.
            ene.TakeDamage2(other.transform.position,other.transform.position, (playerAP - enemyDP) * 0.5f, other, null);


            Invoke("DamageDelay", 0.4f);
        }

        if(other.gameObject.tag == "TSword" && damageOnce == false)
        {
            damageOnce = true;
            audioSource.PlayOneShot(stopSound);
            Destroy(other.gameObject);
            // Freeze: the animator and agent are switched off and stop is set, which keeps Update
            // from turning the agent back on. The Stop coroutine undoes all of this after 5
            // seconds.
            anim.enabled = false;
            stop = true;
            stopEffect.SetActive(true);
            navMeshAgent.enabled = false;
            StartCoroutine("Stop");
            Invoke("DamageDelay", 0.4f);
        }
    }

    IEnumerator Stop()
    {
        yield return new WaitForSeconds(5f);
        stop = false;
        anim.enabled = true;
        navMeshAgent.enabled = true;
        stopEffect.SetActive(false);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (gameObject.CompareTag("Enemy"))
        {
            // "Enemy"-tagged objects dodge only on contact with "body"-tagged colliders, while
            // "Friend"-tagged objects dodge on any collision. Either way, the 1.3-second dodgeOK
            // latch blocks repeats and makes EnemyHit ignore hits.
            if (collision.gameObject.CompareTag("body") && dodgeOK == false)
            {
                dodgeOK = true;

                
                navMeshAgent.isStopped = true;
                walkOK = false;
                anim.SetBool("Walk", false);

                
                anim.SetTrigger("Dodge");
                Invoke("DodgeDelay", 1.3f);
            }

        }

        if (gameObject.CompareTag("Friend"))
        {
            if (dodgeOK == false)
            {
                dodgeOK = true;

                navMeshAgent.isStopped = true;
                walkOK = false;
                anim.SetBool("Walk", false);

                anim.SetTrigger("Dodge");
                Invoke("DodgeDelay", 1.3f);
            }

        }

    }


    private void OnParticleCollision(GameObject other)
    {
        if (other.gameObject.tag == "PFlame" && damageOnce == false)
        {
            damageOnce = true;
            // A flame hit deals 20% of playerAP1 minus enemyDP at bloodPos, with a shorter
            // 0.13-second latch than other hits.
            GetComponent<EnemyAI.EnemyHealth>().TakeDamage2(bloodPos,bloodPos, playerAP1 * 0.2f - enemyDP, null, null);
            anim.SetTrigger("Damage");

            way2 = false;
            Invoke("DamageDelay", 0.13f);
        }
    }

    public void Mat()
    {
        
        
    }

    public bool BigDamage()
    {
        return bigDamage;
    }

    public void BigDOn()
    {
        bigDamage = true;
    }

    public void BigDOff()
    {
        bigDamage = false;
    }

    public void DodgeA()
    {
        dodgeLOK = false;
        dodgeROK = false;
        dodgeOK = false;
        foward = false;
    }

    public void Slash1()
    {
    }
    public void Dodge1()
    {
     
    }

    public void Dodge2()
    {
    }
    public void Dodge3()
    {
    }
    public void Dodge4()
    {
    }
    public void AnimE()
    {
        
    }

    public void StaminaMinus()
    {
       
    }
    public void FootL()
    {
        
    }

    public void FootR()
    {

    }

    public void FootS()
    {

    }
    public void Land()
    {

    }

    public void EraseEnd()
    {
    }

    public void AttackMinus()
    {
        
    }

    public void DefenseMinus()
    {
        
    }

    public void AvoidanceMinus1()
    {
    }
    public void AvoidanceMinus2()
    {
    }
    public void AvoidanceMinus3()
    {
    }

    public void EnemyHit(GameObject other)
    {
        
        
        if (killOnce == true)
        {
            return;
        }
        // Hits are ignored completely during any dodge flag, with no latch, retarget or reaction.
        if (dodgeLOK == true || dodgeROK == true || dodgeOK == true)
        {
            return;
        }
        
        if (damageOnce == false && shieldOK == false)
        {
            damageOnce = true;
            
            player = null;
            enemyTarget = null;

            // The attacker's root object becomes both player and target, so a hit turns this
            // object toward whoever struck it.
            player = other.gameObject.transform.root.gameObject;
            enemyTarget = player.transform;

            anim.SetTrigger("Damage");

            // Damage is playerAP times deathAP, while a guarded hit below takes half of that. With
            // playerAP 10 and deathAP 1, that is 10 unguarded and 5 guarded.
            eneHealth1.TakeDamage(bloodPos, bloodPos, playerAP * deathAP, other.gameObject.GetComponent<MeshCollider>(), null);

            Invoke("DamageDelay", 0.2f);
            way2 = false;
        }
        else if (damageOnce == false && shieldOK == true)
        {
            damageOnce = true;
            player = other.gameObject.transform.root.gameObject;
            enemyTarget = player.transform;

            GameObject bladeEffects = Instantiate(bladeEffect, other.gameObject.transform.position, transform.rotation);
            Destroy(bladeEffects, 0.8f);

            eneHealth1.TakeDamage(bloodPos, bloodPos, (playerAP / 2) * deathAP, other.gameObject.GetComponent<MeshCollider>(), null);
            anim.SetTrigger("SDamage");
            audioSource.PlayOneShot(blockSound);


            way2 = false;

            Invoke("DamageDelay", 0.2f);
        }
        
    }

    IEnumerator Stun()
    {
        // After stunTime seconds this clears the Stun animator bool, hides stopEffect and resets
        // inStun.
        yield return new WaitForSeconds(stunTime);
        anim.SetBool("Stun", false);
        stopEffect.SetActive(false);
        inStun = false;

    }
}
