/*
 * Drives one NPC through its ScriptableObject state machine. Start registers the NPC in a static
 * cover-spot table shared by every controller, finds or creates the scene's single CoverLookup,
 * and enters the current state. Each frame, Update picks an aim target by tag when it has none,
 * builds its patrol route once from the nearest tagged waypoints, then runs the state's actions
 * and transitions. Sight checks are cached per frame. Trigger contacts with fire objects deal one
 * point of damage, with a short cooldown between hits.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;

namespace EnemyAI
{
    public class StateController : MonoBehaviour
    {
        #region General Behavior Variables

        [Tooltip ("The location waypoints to patrol.")]
        public List<Transform> patrolWayPoints = new List<Transform> ();

        [Tooltip ("NPC common stats.")]
        public GeneralStats generalStats;
        [Tooltip ("NPC class specific stats.")]
        public ClassStats classStats;

        [Space (10)]
        [Tooltip ("Current NPC FSM state.")]
        public State currentState;
        [Tooltip ("Dummy state reference, used by FSM decisions when not transitioning.")]
        public State remainState;

        [Space (10)]
        [Tooltip ("Target reference for aim.")]
        public Transform aimTarget;

        [Tooltip ("Current bullets on weapon mag.")]
        public int bullets;

        /// <summary>
        /// Copied into variables.shotsInRound in Start, so each burst starts at 7 shots.
        /// </summary>
        [HideInInspector] public int maximumBurst = 7;

        [Space (10)]
        [Tooltip ("Radius of NPC Field of View (FOV) area.")]
        [Range (0f, 50f)]
        public float viewRadius;
        [Tooltip ("Angle of NPC FOV area.")]
        [Range (0f, 360f)]
        public float viewAngle;
        [Tooltip ("Radius of NPC perception area.")]
        [Range (0f, 25f)]
        public float perceptionRadius;
        /// <summary>
        /// Set in Start to half of perceptionRadius; for example, 20 gives 10.
        /// </summary>
        [HideInInspector] public float nearRadius;

        [HideInInspector] public NavMeshAgent nav;
        [HideInInspector] public int waypointIndex;
        [HideInInspector] public bool targetInSight;
        [HideInInspector] public bool focusSight;
        [HideInInspector] public bool reloading;
        [HideInInspector] public bool hadClearShot;
        [HideInInspector] public bool haveClearShot;
        
        [HideInInspector] public float blindEngageTime = 30f;

        /// <summary>
        /// Captured from bullets in Start and restored by EndReloadWeapon; for example, starting
        /// with 30 bullets means every reload refills to 30.
        /// </summary>
        int magBullets;
        bool aiActive;

        /// <summary>
        /// Static, so all controllers share it, keyed by each instance's GetHashCode.
        /// Vector3.positiveInfinity marks an NPC that has no spot.
        /// </summary>
        private static Dictionary<int, Vector3> coverSpot;
        [HideInInspector] public int coverHash = -1;

        #endregion

        #region FPS USE ONLY

        [HideInInspector] public EnemyAnimation enemyAnimation;
        [HideInInspector] public EnemyVariables variables;
        [HideInInspector] public CoverLookup coverLookup;

        [HideInInspector] public Vector3 personalTarget;

        bool strafing;
        bool aiming;
        bool checkedOnLoop;
        bool blockedSight;

        private void OnDestroy()
        {
            // Drops this NPC's entry so that IsNearOtherSpot in other NPCs stops comparing against
            // it.
            coverSpot.Remove(this.GetHashCode());
        }

        public Vector3 CoverSpot
        {
            get
            {
                // Indexing a Dictionary with a missing key throws KeyNotFoundException, so reading
                // this before Start has registered the instance, or after OnDestroy, throws.
                return coverSpot[this.GetHashCode()];
            }
            set
            {
                coverSpot[this.GetHashCode()] = value;
            }
        }

        public bool Strafing 
        { 
            get
            {
                return strafing;
            }
            set
            {
                // Writes the animator parameter on every set, even when the value is unchanged;
                // enemyAnimation is only created in Start.
                enemyAnimation.anim.SetBool ("Strafe", value);
                strafing = value;
            }
        }
        public bool Aiming
        {
            get
            {
                return aiming;
            }
            set
            {
                // Unlike Strafing, the animator is touched only when the value actually changes.
                if (aiming != value)
                {
                    enemyAnimation.anim.SetBool ("Aim", value);
                    aiming = value;
                }
            }
        }


        /// <summary>
        /// Turns Aiming off, then back on after delay seconds, so the Aim parameter goes false and
        /// then true again. It only runs when started with StartCoroutine.
        /// </summary>
        public System.Collections.IEnumerator UnstuckAim(float delay)
        {
            Aiming = false;
            yield return new WaitForSeconds(delay);
            Aiming = true;
        }
        #endregion



/// <summary>
/// A nearest distance of 0 means nothing has been found yet. nearDis3 and tmpDis3 are shared by
/// EnemyGet, EnemyGet2 and WayPoint3.
/// </summary>
private float tmpDis, nearDis;                //一番近いノードを探すための仮の距離　一番近かった距離
            private GameObject targetObj;       //目標地点
            private float tmpDis2, nearDis2;                //一番近いノードを探すための仮の距離　一番近かった距離
            private GameObject targetObj2;       //目標地点
            private float tmpDis3, nearDis3;                //一番近いノードを探すための仮の距離　一番近かった距離
            private GameObject targetObj3;       //目標地点

        /// <summary>
        /// Set on the first Update so that the waypoint searches and the CoverLookup setup run only
        /// once.
        /// </summary>
        private bool targetOnce;
        private GameObject gameManager;
        private GameManager manager;
        private bool gameStartOK;

        void Start ()
        {
            audioSource = GetComponent<AudioSource>();
            gameManager = GameObject.Find("GameManager");
            _anim = GetComponent<Animator>();

            if (coverSpot == null)
            {
                coverSpot = new Dictionary<int, Vector3>();
            }
            // An entry must exist for the CoverSpot property to work. Infinity keeps
            // Vector3.Distance from falling within any margin in other NPCs' checks.
            coverSpot[this.GetHashCode()] = Vector3.positiveInfinity;

            nav = GetComponent<NavMeshAgent> ();
            // Update turns the agent back on each frame.
            nav.enabled = false;

            aiActive = true;

            enemyAnimation = gameObject.AddComponent<EnemyAnimation> ();

            magBullets = bullets;

            variables.shotsInRound = maximumBurst;
            nearRadius = perceptionRadius / 2;

            // All NPCs share one GameController object. Setup is called here only when this call
            // adds the CoverLookup.
            GameObject go = GameObject.FindGameObjectWithTag ("GameController");
            if (go == null)
            {
                go = new GameObject ("GameController");
                go.tag = "GameController";
            }
            coverLookup = go.GetComponent<CoverLookup>();
            if (coverLookup == null)
            {
                coverLookup = go.AddComponent<CoverLookup>();
                coverLookup.Setup(generalStats.coverMask);
            }

            // Runs after variables and nearRadius are set, so the entry actions can read them.
            currentState.OnEnableActions (this);
            
        } // Start


        private GameObject weapon;
        private Animator _anim;
        private Vector3 weaponRotation;
        private int layer2StateHash;
        private CharacterController chara;
        private Vector3 dis;
        private bool isGround, onceAction, gameOverOK, infoOK;
        private bool rotateOnce;
        private Vector3 nowRotation;

        void Update ()
        {
            
            nav.enabled = true;
            Debug.Log("SET1");
            if(aimTarget == null && gameObject.tag == "Enemy"){
            Debug.Log("SET2");
                // A coroutine started by name runs synchronously up to its first yield, so
                // aimTarget is usually assigned during this frame. EnemyGet always assigns one,
                // while EnemyGet2 leaves it null when no EnemyS object exists, so a new search
                // starts on the next frame.
                StartCoroutine("EnemyGet");
            }
            if(aimTarget == null && gameObject.tag == "Friend"){
            Debug.Log("SET3");
                StartCoroutine("EnemyGet2");
            }
            // An NPC never keeps itself as its aim target.
            if(aimTarget == this.gameObject.transform){
                aimTarget= null;
            }

            if(nav != null && aimTarget != null && isGround == true){
                if(nav.enabled == false){
                            nav.enabled = true;
                        }
                    }
            
            // Any NPC whose height rises above 125 is destroyed.
            if(transform.position.y > 125){
                Destroy(this.gameObject);
            }
               
            if(!targetOnce){
                targetOnce = true;
                // Random.Range with int bounds excludes the maximum, giving 0 to 3. Each value
                // starts all three searches in one of four orders. Each search runs synchronously
                // to its yield, so patrolWayPoints receives the points in that order; for example,
                // 1 gives Dummy2, Dummy3, Dummy1.
                int wayP = Random.Range(0,4);
                if(wayP == 0){
                StartCoroutine("WayPoint1"); //一番近いノードを判断
                StartCoroutine("WayPoint2"); //一番近いノードを判断
                StartCoroutine("WayPoint3");
                }
                if(wayP == 1){
                StartCoroutine("WayPoint2"); //一番近いノードを判断
                StartCoroutine("WayPoint3"); //一番近いノードを判断
                StartCoroutine("WayPoint1");
                }
                if(wayP == 2){
                StartCoroutine("WayPoint3"); //一番近いノードを判断
                StartCoroutine("WayPoint1"); //一番近いノードを判断
                StartCoroutine("WayPoint2");
                }
                if(wayP == 3){
                StartCoroutine("WayPoint3"); //一番近いノードを判断
                StartCoroutine("WayPoint2"); //一番近いノードを判断
                StartCoroutine("WayPoint1");
                }
                
            // Runs Setup again on the shared lookup, this time from whichever NPC updates first.
            if (coverLookup != null)
            {
                coverLookup.Setup(generalStats.coverMask);
            }
            }
            // Cleared every frame so that BlockedSight casts at most one ray per frame and reuses
            // the result for later calls.
            checkedOnLoop = false;

            // When aiActive is false, the state machine and the weapon pose below are skipped.
            if(!aiActive)
                return;
            //以下でステート状況に応じて挙動を変化
            //現在どのステートかを判定　LookState
            currentState.DoActions (this);
            //次にどのステートにならなければいけないか判定　FollowUpState
            currentState.CheckTransitions (this);
            // Only for objects named BodyGuardA(Clone). The weapon's local position is pinned
            // every frame, and its rotation is fixed unless the animator's layer-2 state hash
            // equals 1076365773, in which case weaponRotation is used.
            if(this.gameObject.name == "BodyGuardA(Clone)"){
            layer2StateHash = _anim.GetCurrentAnimatorStateInfo(2).fullPathHash;
            weapon.transform.localPosition = new Vector3(-0.223f, 0.064f, 0.017f);
            if (layer2StateHash != 1076365773)  {
                weapon.transform.localRotation = Quaternion.Euler(5.125f, 106.514f, -23.570f);
            }
            if (layer2StateHash == 1076365773)  {
                weapon.transform.localRotation = Quaternion.Euler(weaponRotation);
            }
            }
        } // Update
        /// <summary>
        /// Targets the nearest FriendS object, but with a one-in-four chance switches to the PDummy
        /// object, which is also used when no FriendS exists. After 10 seconds it clears aimTarget,
        /// which makes Update search again.
        /// </summary>
        IEnumerator EnemyGet(){
            // Each search starts afresh; nearDis3 is shared with the other searches.
            nearDis3 = 0;
            GameObject[] objs = GameObject.FindGameObjectsWithTag("FriendS");
            if (objs.Length != 0){
            foreach (GameObject targetObj in GameObject.FindGameObjectsWithTag("FriendS")){//targetタグのついたオブジェクトを探し、配列に格納
            tmpDis3 = Vector3.Distance(targetObj.transform.position, transform.position); //距離を算出
            // With distances 8, 5 and 12, the first sets the sentinel 0 to 8, then 5 replaces it,
            // and 12 is ignored, so the object at distance 5 is targeted.
            if(nearDis3 == 0 || nearDis3 > tmpDis3){
            nearDis3 = tmpDis3;
            aimTarget = targetObj.transform;
            }
            }
            if(Random.Range(0,4) == 0){
               aimTarget = GameObject.FindGameObjectWithTag("PDummy").transform; 
            }
            }
            else if(objs.Length == 0){
               aimTarget = GameObject.FindGameObjectWithTag("PDummy").transform; 
            }
            
            yield return new WaitForSeconds (10);
            aimTarget= null;
        }
        /// <summary>
        /// Picks the nearest EnemyS object; the 10-second hold and the clearing of aimTarget happen
        /// only when at least one was found.
        /// </summary>
        IEnumerator EnemyGet2(){
            nearDis3 = 0;
            if (GameObject.FindGameObjectsWithTag("EnemyS").Length  != 0){
            foreach (GameObject targetObj in GameObject.FindGameObjectsWithTag("EnemyS")){//targetタグのついたオブジェクトを探し、配列に格納
            tmpDis3 = Vector3.Distance(targetObj.transform.position, transform.position); //距離を算出
            if(nearDis3 == 0 || nearDis3 > tmpDis3){
            nearDis3 = tmpDis3;
            aimTarget = targetObj.transform;
            }
            }
            yield return new WaitForSeconds (10);
            aimTarget= null;
            }
        }
        /// <summary>
        /// Appends the Dummy1 object nearest to this NPC to patrolWayPoints, choosing by the same
        /// nearest-distance rule as EnemyGet.
        /// </summary>
        IEnumerator WayPoint1(){//ウェイポイントを１を見つけて配置していく
            if (GameObject.FindGameObjectsWithTag("Dummy1").Length  != 0){
            foreach (GameObject targetObj in GameObject.FindGameObjectsWithTag("Dummy1")){//targetタグのついたオブジェクトを探し、配列に格納
            tmpDis = Vector3.Distance(targetObj.transform.position, transform.position); //距離を算出
            if(nearDis == 0 || nearDis > tmpDis){
            nearDis = tmpDis;
            this.targetObj = targetObj;
            }
            }
            // The foreach variable is out of scope here, so targetObj refers to the field set in
            // the loop.
            patrolWayPoints.Add(targetObj.transform);
            }
            yield return new WaitForSeconds(0.05f);
        }
        IEnumerator WayPoint2(){
            if (GameObject.FindGameObjectsWithTag("Dummy2").Length  != 0){
            foreach (GameObject targetObj in GameObject.FindGameObjectsWithTag("Dummy2")){//targetタグのついたオブジェクトを探し、配列に格納
            tmpDis2 = Vector3.Distance(targetObj.transform.position, transform.position); //距離を算出
            if(nearDis2 == 0 || nearDis2 > tmpDis2){
            nearDis2 = tmpDis2;
            this.targetObj2 = targetObj;
            }
            }
            patrolWayPoints.Add(targetObj2.transform);
            }
            yield return new WaitForSeconds(0.05f);
        }
        IEnumerator WayPoint3(){
            nearDis3 = 0;
            if (GameObject.FindGameObjectsWithTag("Dummy3").Length  != 0){
            foreach (GameObject targetObj in GameObject.FindGameObjectsWithTag("Dummy3")){//targetタグのついたオブジェクトを探し、配列に格納
            tmpDis3 = Vector3.Distance(targetObj.transform.position, transform.position); //距離を算出
            if(nearDis3 == 0 || nearDis3 > tmpDis3){
            nearDis3 = tmpDis3;
            this.targetObj3 = targetObj;
            }
            }
            // Appends only when a Dummy3 object was actually chosen.
            if(targetObj3 != null){
            patrolWayPoints.Add(targetObj3.transform);
            }
            }
            yield return new WaitForSeconds(0.05f);
        }

        /// <summary>
        /// remainState is the marker for staying in the current state, so a transition to it
        /// changes nothing; the decision argument is not read.
        /// </summary>
        public void TransitionToState (State nextState, Decision decision)
        {
            if(nextState != remainState)
            {
                currentState = nextState;
            }
        } // TransitionToState

        void OnDrawGizmos ()
        {
            if(currentState != null)
            {
                Gizmos.color = currentState.sceneGizmoColor;
                // The wire sphere is drawn 2.5 units above the NPC in the current state's colour,
                // which shows the state in the Scene view.
                Gizmos.DrawWireSphere (transform.position + Vector3.up * 2.5f, 0.2f);
            }
        } // OnDrawGizmos

        public void EndReloadWeapon ()
        {
            reloading = false;
            bullets = magBullets;
        } // EndReloadWeapon

        public void AlertCallback (Vector3 target)
        {
            // An alert is taken unless the owner of the current aim target (its parent, as for
            // the decisions; a spawned NPC's root is its spawner's master) is dead; with no aim
            // target it is taken too.
            if (aimTarget == null || !aimTarget.parent.GetComponent<HealthManager>().dead)
            {
                variables.hearAlert = true;
                personalTarget = target;
            }
        } // AlertCallback


        /// <summary>
        /// Skips this NPC's own entry. For example, with margin 1, a spot 0.8 away from another
        /// NPC's spot returns true, and one 1.2 away does not.
        /// </summary>
        public bool IsNearOtherSpot (Vector3 spot, float margin = 1f)
        {
            // compares vector3 position to all other position to see if it matches or is close
            foreach (KeyValuePair<int, Vector3> pair in coverSpot)
            {
                if(pair.Key != this.GetHashCode())
                {
                    if (Vector3.Distance(spot, pair.Value) <= margin)
                    {
                        return true;
                    }
                }
            }
            return false;
        } // IsNearOtherSpot


        public bool BlockedSight ()
        {
            if (!checkedOnLoop)
            {
                checkedOnLoop = true;

                // Stays at the world origin when there is no aim target, so the ray is then cast
                // toward the origin.
                Vector3 target = Vector3.zero;
                try
                {
                    if(aimTarget != null)
                    {
                        target = aimTarget.position;
                    }
                }
                catch (UnassignedReferenceException)
                {
                    // Unity throws UnassignedReferenceException when a serialized reference that
                    // was never assigned is accessed.
                    Debug.LogError ("Assign an aim target to " + transform.name);
                }

                Vector3 selfView = transform.position + Vector3.up * generalStats.aboveCoverHeight;
                Vector3 direction = target - selfView;
                RaycastHit hit;
                // Casts from aboveCoverHeight over the NPC's position toward the target, exactly
                // as far as the target, against cover and obstacle layers combined. Any hit in
                // between counts as blocked.
                blockedSight = Physics.Raycast (selfView, direction, out hit, direction.magnitude, (int) generalStats.coverMask | (int) generalStats.obstacleMask);
            }
            return blockedSight;
        }

        private float gravity = 1500f;

        private void FixedUpdate() 
        {
            Vector3 down = transform.TransformDirection(-Vector3.up);
            // Casts a ray one unit down; isGround is only ever set true here, so once it becomes
            // true it stays true.
            if (Physics.Raycast(transform.position , down , 1)){
                isGround = true;
            }
        }
        

        public AudioSource audioSource;
        private bool deadOnce;
        private bool damageOnce;

        private void OnTriggerEnter(Collider other) {
            // Enemies take damage only from FireB triggers and Friends only from Fire triggers.
            // damageOnce blocks further hits until DamageDelay runs 0.2 seconds later.
            if(gameObject.tag == "Enemy" && !damageOnce && other.gameObject.tag == "FireB"){
                damageOnce = true;
            GetComponent<EnemyHealth>().TakeDamage(	//エネミー向け
                       other.transform.position,	//タイプはVector
                       other.transform.position,	//タイプはVector
                        1,	// タイプはfloat
                        null,	//タイプはGameObject
                        null	//タイプはAudiosource
            );
            Invoke("DamageDelay", 0.2f);    
            }
            if(gameObject.tag == "Friend" && !damageOnce && other.gameObject.tag == "Fire"){
                damageOnce = true;
            GetComponent<SimplePlayerHealth>().TakeDamage(	//フレンド向け
                       other.transform.position,	//タイプはVector
                       other.transform.position,	//タイプはVector
                        1,	// タイプはfloat
                        null,	//タイプはGameObject
                        null	//タイプはAudiosource
            );
            Invoke("DamageDelay", 0.2f);    
            }
           }
           /// <summary>
           /// Called through Invoke after the hit cooldown; it lets the next trigger contact deal
           /// damage again.
           /// </summary>
           private void DamageDelay() {
            damageOnce = false;
        }
        }
    }
