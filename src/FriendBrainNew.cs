/*
 * Drives an AI soldier with a NavMeshAgent, handing control back and forth between the
 * StateController in stateS and its own random moves. Each Update checks death first, then a
 * forward raycast that can trigger Evade. It then refreshes the target held in player, fires the
 * Shot animation when the target is close and in front, and times stateS: after stateSInactiveTime
 * enabled it is disabled and a wander coroutine runs, and after timeout disabled it is enabled
 * again. A Friend-tagged object targets the nearest EnemyS object through the Enemies coroutine;
 * any other tag targets the Player-tagged object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UIElements;
using EnemyAI;

public class FriendBrainNew : MonoBehaviour
{
    public float wanderRadius = 8f;
    /// <summary>
    /// Seconds stateS may stay enabled before Update disables it and starts a wander move.
    /// </summary>
    public float stateSInactiveTime = 2f;
    /// <summary>
    /// Seconds limit both for each wander coroutine's walk and for how long stateS may stay
    /// disabled.
    /// </summary>
    public float timeout = 5f;

    public NavMeshAgent agent;
    public Animator anim;
    public StateController stateS;

    // 射撃用
    public float shootAngle = 25f;        // この角度以内なら撃つ
    public float shootDistance = 15f;      // この距離以内なら撃つ
    public float shootCooldown = 1.2f;     // 撃つ間隔（秒）
    private float nextShotTime = 0f;       // 次に撃てる時間

    // プレイヤー参照
    public float playerSearchInterval = 0.5f;  // プレイヤー探索の間隔（秒）
    private float playerSearchTimer = 0f;      // 前回探索からの経過時間
    private Transform player;

    private float stateSTimer = 0f;
    private bool inRun = false;

    public float circleStartDistance = 30f; // この距離以下なら円運動開始（例：30m）

    public GameObject enemyMissile;
    public GameObject firePoint;
    private AudioSource audioSource;
    public AudioClip shotSound;
    EnemyHealth ene;
    SimplePlayerHealth hel;
    bool killOnce;
    /// <summary>
    /// Time.time when stateS was first seen disabled; -1 means no disabled stretch is being timed.
    /// </summary>
    float stateSDisabledStartTime;
    /// <summary>
    /// Set by Evade for 0.6 s; while it is true, Update stops right after the raycast step.
    /// </summary>
    bool dash;
    float tmpDis;
    float nearDis;
    bool deathOnce;
    GameObject targetObj;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        if (agent == null) agent = GetComponent<NavMeshAgent>();
        if (anim == null) anim = GetComponent<Animator>();
        if (stateS == null) stateS = GetComponent<StateController>();
        ene = GetComponent<EnemyHealth>();
        // Without EnemyHealth, Update asks SimplePlayerHealth for the death state, so one of the
        // two components must be present.
        if (ene == null)
        {
            hel = GetComponent<SimplePlayerHealth>();
        }
    }

    void Update()
    {
        if (ene != null) { killOnce = ene.KillOnce(); }
        else { killOnce = hel.KillOnce(); }

        if (killOnce)
        {
            // Once dead, every frame stops the wander and target coroutines, clears the movement
            // flags and fires Death, then skips all other logic.
            StopAllCoroutines();
            anim.SetBool("Right", false);
            anim.SetBool("Left", false);
            anim.SetBool("Run", false);
            anim.SetTrigger("Death");
            return;
        }

        float checkDistance = 5f; // 安全距離

   　 // Rayを少し前方からhead部分から出す
        Vector3 rayOrigin = transform.position + Vector3.up * 0.5f; // 高さ調整

        // 判定にはhead部分の前方判定を使う
        if (Physics.Raycast(rayOrigin, transform.forward, out RaycastHit hit, checkDistance))
        {
            // head部分から前方にRayを飛ばしていることを可視化
            Debug.DrawRay(rayOrigin, transform.forward * checkDistance, Color.red);

            // An obstacle within 5 units cancels any wander in progress on each frame it is seen;
            // 1 in 10 such frames tries Evade, and the rest hand control back to stateS.
            StopAllCoroutines();
            anim.SetBool("Right", false); anim.SetBool("Left", false); anim.SetBool("Run", false);
            if (UnityEngine.Random.Range(0, 10) == 0)
            {
                Evade();
            }
            else
            {
                stateS.enabled = true;
            }
        }
        else
        {
            Debug.DrawRay(rayOrigin, transform.forward * checkDistance, Color.green);
        }

        // Nothing below runs while the agent is off the NavMesh or a dash is playing.
        if (!agent.isOnNavMesh) return;

        if (dash) return;


        // プレイヤー探索処理
        playerSearchTimer += Time.deltaTime;

        // A null target forces a search on every frame, not only every playerSearchInterval
        // seconds.
        if (playerSearchTimer >= playerSearchInterval || player == null)
        {
            if (gameObject.tag != "Friend")
            {
                GameObject p = GameObject.FindWithTag("Player");
                if (p != null) player = p.transform;
                playerSearchTimer = 0f;
            }
            else
            {
                //Enemyタグを検索し，その中で最も近いエネミーをプレイヤーの座標に設定
                StartCoroutine("Enemies");
                // Each search starts a new Enemies coroutine while earlier ones keep running; each
                // of them clears player 3 s after it starts.
                playerSearchTimer = 0f;
            }
        }

        // 射撃判定
        if (player != null)
        {
            float distToPlayer = Vector3.Distance(transform.position, player.position);
            if (distToPlayer <= shootDistance)
            {
                // yを0としてXZ平面での向きを比較
                Vector3 toEnemy = new Vector3(player.position.x - transform.position.x,
                                              0,
                                              player.position.z - transform.position.z);
                // Heights are dropped, so a target above or below still counts as in front; a
                // target straight ahead at any height gives an angle of 0.
                Vector3 forwardFlat = new Vector3(transform.forward.x, 0, transform.forward.z).normalized;
                Vector3 toEnemyFlat = toEnemy.normalized;

                float angle = Vector3.Angle(forwardFlat, toEnemyFlat);

                if (angle <= shootAngle && Time.time >= nextShotTime)
                {
                    // 撃つ条件がそろった！
                    anim.SetTrigger("Shot");
                    // The trigger only starts the animation; with shootCooldown 1.2, a trigger at
                    // Time 10.0 allows the next one at 11.2.
                    nextShotTime = Time.time + shootCooldown;
                }
            }
        }
        else
        {
            Debug.Log("player is NULL!");
        }

            if (stateS.enabled)
        {
            stateSTimer += Time.deltaTime;
            // After stateSInactiveTime seconds enabled, a target within circleStartDistance gets a
            // circling move, and anything else gets a single random move.
            if (stateSTimer >= stateSInactiveTime)
            {
                // 一定時間後に再び円運動
                // 条件付きでWanderAroundPlayer呼び出し
                if (player != null && Vector3.Distance(transform.position, player.position) <= circleStartDistance)
                {
                    stateS.enabled = false;
                    stateSTimer = 0f;
                    StartCoroutine(WanderAroundPlayer());
                    // Returning here skips the timeout check below for this frame.
                    return;
                }
                else
                {
                    stateS.enabled = false;
                    stateSTimer = 0f;
                    StartCoroutine(WanderOnce());
                }
            }
        }
        if (!stateS.enabled)
        {
            if (stateSDisabledStartTime < 0f)
                stateSDisabledStartTime = Time.time; // 経過記録開始

            // With timeout 5, a stretch that began at Time 20 re-enables stateS at Time 25, even
            // if a wander coroutine is still walking.
            if (Time.time - stateSDisabledStartTime >= timeout)
            {
                stateS.enabled = true; // 再度有効化
                stateSDisabledStartTime = -1f; // リセット
            }
        }
        else
        {
            // 有効状態に戻ったら記録リセット
            stateSDisabledStartTime = -1f;
        }
    }
    public void Evade()
    {
        // Of the 20 equal rolls, 0 and 1 do nothing, 2 to 5 play Dash2, 6 to 9 Dash3, 10 to 14
        // Dash, and 15 to 19 start WanderOnce; a dash starts only when none is running.
        int roll = UnityEngine.Random.Range(0, 20);
        if (roll < 2)
        {
            return;
        }
        if (roll >= 2 && roll < 6 && !dash)
        {
            dash = true;
            anim.SetTrigger("Dash2");
            // DashD clears the flag after 0.6 s, which ends the pause on targeting, shooting and
            // stateS timing in Update.
            Invoke("DashD", 0.6f);
        }
        if (roll >= 6 && roll < 10 && !dash)
        {
            dash = true;
            anim.SetTrigger("Dash3");
            Invoke("DashD", 0.6f);
        }
        if (roll >= 10 && roll < 15 && !dash)
        {
            dash = true;
            anim.SetTrigger("Dash");
            Invoke("DashD", 0.6f);
        }
        if (roll >= 15)
        {
            StopAllCoroutines();
            stateS.enabled = false;
            stateSTimer = 0f;
            StartCoroutine(WanderOnce());
        }
    }
    private void FixedUpdate()
    {
        if(dash)
        {

        }
    }

    void DashD()
    {
        dash = false;
    }

    /// <summary>
    /// エネミータグを探知してFriendの最も近いエネミーオブジェクトを摂食する
    /// </summary>
    /// <returns></returns>
    private IEnumerator Enemies()
    {
        // Zero marks that no candidate has been found yet, so the first EnemyS object always
        // becomes the target, and player is updated each time a closer one is found.
        nearDis = 0f;
        //Enemyタグオブジェクトがいない場合は処理を実行しない
        //nullReference対策
        if (GameObject.FindGameObjectsWithTag("EnemyS").Length != 0)
        {
            //Enemyタグを検索し，その配列をループ
            foreach (GameObject obj in GameObject.FindGameObjectsWithTag("EnemyS"))
            {
                //検索してきたEnemyタグとこのオブジェクトとの距離を計算
                tmpDis = Vector3.Distance(obj.transform.position, this.transform.position);

                //最も近いEnemyタグの距離とこのオブジェクトとの距離を比較して，さらに近くにあった場合
                //距離情報を更新し，そのEnemyタグをターゲットオブジェクトにする
                if (nearDis == 0 || nearDis > tmpDis)
                {
                    nearDis = tmpDis;
                    targetObj = obj;
                    player = targetObj.transform;
                }
            }
        }
        //３秒カカル
        yield return new WaitForSeconds(3.0f);
        //ターゲットをなしに設定
        player = null;
    }
    public void Shot()
    {
        // No missile is fired while stateS is enabled or without a target, even if the Shot
        // animation was triggered.
        if (stateS.enabled) return;
        if (player == null) return;
        Vector3 shootDirection;
        float perfectAccuracyChance = 0.2f; // 20% の確率

        // Random.value lies in 0 to 1, so about one shot in five aims straight at the target.
        if (UnityEngine.Random.value <= perfectAccuracyChance)
        {
            // 20% の確率で player の位置へ射撃
            shootDirection = (player.position - firePoint.transform.position).normalized;
            Debug.Log("Guaranteed hit!");
        }
        else
        {
            // 既存のオフセットロジック：横方向にランダムなオフセットを加算
            float offset = UnityEngine.Random.Range(-6f, 6f);
            // The aim point slides up to 6 units along this unit's right axis, and the direction
            // then turns by up to 2 degrees about the vertical.
            Vector3 targetPos = player.position + transform.right * offset;
            shootDirection = (targetPos - firePoint.transform.position).normalized;

            // 左右に少しブレを加える
            float spread = 2.0f;
            shootDirection = Quaternion.Euler(0, UnityEngine.Random.Range(-spread, spread), 0) * shootDirection;
        }

        // Instantiate 時の回転は上向きベクトルを元に生成
        Quaternion bulletRotation = Quaternion.LookRotation(shootDirection, Vector3.up);
        Instantiate(enemyMissile, firePoint.transform.position, bulletRotation);

        // 射撃サウンドを再生
        audioSource.PlayOneShot(shotSound);
    }

    // 単発ランダム移動（部下用）
    private IEnumerator WanderOnce()
    {
        inRun = true;

        // 右・左・前方からランダムに選ぶ
        int direction = UnityEngine.Random.Range(0, 3); // 0:右, 1:左, 2:前方
        // Values 0 and 1 pick this unit's right and left and 2 picks its forward, matching the
        // Right, Left and Run flags set below.
        Vector3 moveDir = direction == 0 ? transform.right :
                           direction == 1 ? -transform.right :
                           transform.forward; // direction == 2

        // With wanderRadius 8 the step is 4 to 8 units long, and SamplePosition may snap it up to
        // 8 units further to the nearest NavMesh point.
        float distance = UnityEngine.Random.Range(wanderRadius * 0.5f, wanderRadius);
        Vector3 targetPos = transform.position + moveDir * distance;

        if (NavMesh.SamplePosition(targetPos, out NavMeshHit hit, wanderRadius, NavMesh.AllAreas))
        {
            agent.SetDestination(hit.position);

            // アニメーションの設定
            anim.SetBool("Right", direction == 0);
            anim.SetBool("Left", direction == 1);
            anim.SetBool("Run", direction == 2);
        }
        // To prevent an infinite loop if the agent never reaches the destination:
        float elapsed = 0f;
        // If no NavMesh point was found, the agent keeps its earlier destination; either way the
        // wait ends on arrival within 0.5 units or after timeout seconds.
        while (Vector3.Distance(transform.position, agent.destination) > 0.5f && elapsed < timeout)
        {
            elapsed += Time.deltaTime;
            yield return null;
        }

        // 停止アニメーションに戻す
        anim.SetBool("Right", false);
        anim.SetBool("Left", false);
        anim.SetBool("Run", false);

        inRun = false;
        // stateSTimer was reset when this move began, so another move follows stateSInactiveTime
        // seconds after stateS takes over again.
        stateS.enabled = true;
    }

    // プレイヤー周辺を円状にランダム移動（主人公用）
    private IEnumerator WanderAroundPlayer()
    {
        if (player == null) yield break;

        float dist = Vector3.Distance(transform.position, player.position);
        // Beyond circleStartDistance, stateS takes back control at once; with no target, the check
        // above leaves stateS disabled until Update's timeout.
        if (dist > circleStartDistance)
        {
            // 距離が遠くなったら通常ステート切替
            stateS.enabled = true;
            yield break;
        }


        inRun = true;

        // 円運動：プレイヤー周囲の迫れたランダムな位置へ
        float radiusMin = 8f, radiusMax = 12f;
        float dist1 = UnityEngine.Random.Range(radiusMin, radiusMax);
        float angle = UnityEngine.Random.Range(0f, 360f) * Mathf.Deg2Rad;

        // The goal lies 8 to 12 units from the target on the horizontal plane; an angle of 90
        // degrees with radius 10 gives an offset of 0, 0, 10.
        Vector3 offset = new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * dist1;

        // The chosen spot is snapped to the NavMesh within wanderRadius; if none is found, stateS
        // is re-enabled and the coroutine ends.
        if (NavMesh.SamplePosition(player.position + offset, out NavMeshHit hit, wanderRadius, NavMesh.AllAreas))
        {
            agent.SetDestination(hit.position);

            anim.SetBool("Run", true);
        }
        else
        {
            // サンプルできなければ終了
            stateS.enabled = true;
            yield break;
        }
        float elapsed = 0f;
        while (Vector3.Distance(transform.position, agent.destination) > 0.5f && elapsed < timeout)
        {
            elapsed += Time.deltaTime;
            yield return null;
        }

        // 停止アニメーションに戻す
        anim.SetBool("Run", false);

        inRun = false;
        stateS.enabled = true;
    }
}
