/*
 * Handles the player's side of combat: raycast shots, bullet visuals, hits from hazards and item
 * pickups. OnTriggerEnter sorts touched objects by tag. A hazard costs one health point and shows
 * a blood overlay, or triggers the shield effect instead while shieldNumber is nonzero. The
 * damageOnce and itemD flags block repeat hits and pickups until Invoke runs DamageDelay or ItemD
 * a fraction of a second later. Start must run before any trigger, because it fetches the camera
 * effects, health component, audio source and GameManager that the handlers use.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.InputSystem;
using System;
using Input = UnityEngine.Input;
using System.Collections.Generic;
using UnityStandardAssets.CinematicEffects;
using GameBuilders.FPSBuilder.Core.Weapons;
using GameBuilders.FPSBuilder.Core.Inventory;

public class PlayerShot : MonoBehaviour
{
    public GameObject firePoint;
    public GunData m_GunData;
    public WeaponManager m_InventoryManager;
    public AmmoType ammoObj;
    public AmmoType ammoObj2;
    public GameObject[] weapon;
    public LayerMask layerM;
    public AudioClip itemPickUpSound;
    public AudioClip dodgeSound;
    public GameObject bullet;
    public GameObject rotator;
    public GameObject rooterObject;
    public float rotateNumber;
    public AudioClip shieldSound;

    /// <summary>
    /// Length in seconds of the wait in the Rader coroutine. Start also copies it into raderTime.
    /// </summary>
    float raderMaxTime = 20;
    float raderTime;
    bool nextRader;
    bool itemD = false;

    AudioSource audioSource;

    private Vector3 m_NextShootDirection;
    private bool firing;
    private float m_Accuracy;
    private float bulletDamage;

    bool aimingOK;
    bool raderOn;

    GameObject gameManager;

    GameManager manager;

    private bool damageOK;
    private bool damageOnce;


    public float fireRate = 0.08f;

    SimplePlayerHealth health;

    GameObject gameController;

    Gun gunP;
    Gun gunP2;

    int shieldNumber;
    int raderNumber;
    int raderMaxNumber;

    bool houseOnce = false;

    bool inReward;

    bool fireAction;

    CameraFilterPack_AAA_Blood_Hit bloodEffect;
    CameraFilterPack_FX_Plasma shieldEffect;

    public GameObject charaCam;


    void Start()
    {
        
        bloodEffect = charaCam.GetComponent<CameraFilterPack_AAA_Blood_Hit>();
        shieldEffect = charaCam.GetComponent<CameraFilterPack_FX_Plasma>();
        bloodEffect.enabled = false;
        shieldEffect.enabled = false;

        raderTime = raderMaxTime;
        audioSource = GetComponent<AudioSource>();
       
        health = GetComponent<SimplePlayerHealth>();

        gunP = weapon[0].GetComponent<Gun>();
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
        
        
    }

    void Update()
    {

        // Reads the Gun component from the first weapon slot again every frame, so gunP follows
        // whatever object sits there.
        gunP = weapon[0].GetComponent<Gun>();


        

    }



    public int ShieldNumber()
    {
        return shieldNumber;
    }
    
    /// <summary>
    /// The raycast decides the hit and the damage. The spawned bullet is only a visual.
    /// </summary>
    void Shoot()
    {
        m_NextShootDirection = GetBulletSpread();

        Vector3 forward = rooterObject.transform.forward;
        forward.Normalize();

        Vector3 shootOrigin = rotator.transform.position;
        RaycastHit hitData;

        // Casts 20 units from the rotator along the body's forward axis, against layerM only, and
        // counts trigger colliders as hits.
        if (Physics.Raycast(new Ray(shootOrigin, forward), out hitData, 20, layerM, QueryTriggerInteraction.Collide))
        {
            if (hitData.collider.gameObject.CompareTag("Enemy"))
            {
                
                // Enemies with these two clone names take no damage from this ray.
                if (hitData.collider.gameObject.name != "Creature1(Clone)" &&
                hitData.collider.gameObject.name != "Boss(Clone)")
                {
                    var enemyHealth = hitData.collider.gameObject.GetComponent<EnemyAI.EnemyHealth>();
                    if (enemyHealth != null)
                    {
                        enemyHealth.TakeDamage(hitData.point, hitData.normal, bulletDamage, null, null);
                    }
                }
            }
        }


        // The bullet takes the camera's pitch and the body's yaw and roll, in degrees; it is
        // removed after 1.5 seconds.
        GameObject instTempBullet = Instantiate(bullet, firePoint.transform.position,Quaternion.Euler(rotator.transform.eulerAngles.x, rooterObject.transform.eulerAngles.y, rooterObject.transform.eulerAngles.z));

        instTempBullet.GetComponent<BulletController>().SetDirection(
            Quaternion.Euler(rotator.transform.eulerAngles.x, rooterObject.transform.eulerAngles.y, rooterObject.transform.eulerAngles.z),
            rooterObject.transform.forward
        );

        Destroy(instTempBullet, 1.5f);

    }

     /// <summary>
     /// Returns a local-space direction with z fixed at 1. With accuracy 0.5 and MaximumSpread 10,
     /// the factor is (1 - 0.5) * (10 / 10) = 0.5, so x and y fall between -0.5 and 0.5.
     /// </summary>
     private Vector3 GetBulletSpread()
    {
        //Mathf.Epsilonは限りなく0に等しい非常に小さい値（浮動小数点数の誤差）
        //精度が1に限りなく等しい場合
        if (Mathf.Abs(m_Accuracy - 1f) < Mathf.Epsilon)
            //スプレッドなしの方向をそのまま返す
            return new Vector3(0f, 0f, 1f);

        //スプレッドがある場合
        //拡散するベクトルを作成 (ここでは X, Y のみ乱数を使い、Z は 1f に固定)
        Vector2 output =
            new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * ((1f - m_Accuracy) * (m_GunData.MaximumSpread / 10));
        return new Vector3(output.x, output.y, 1f);

    }

    /// <summary>
    /// Sets nextRader, then turns raderOn off after raderMaxTime seconds (20 by default).
    /// </summary>
    private IEnumerator Rader()
    {
        nextRader = true;
        yield return new WaitForSeconds(raderMaxTime);
        raderOn = false;
    }

    void OnTriggerEnter(Collider other)
    {
        // With no shield, each of the five hazard tags costs one health point and shows the blood
        // overlay. It also sets damageOnce, so further hazard contacts are ignored until
        // DamageDelay runs 0.3 seconds later. The return skips the rest of the handler.
        if (shieldNumber == 0){
          if (other.gameObject.tag == "EClaw" && damageOnce == false)
            {
                damageOnce = true;
                bloodEffect.enabled = true;
                // The hazard's position is passed as both position arguments.
                health.TakeDamage(other.transform.position, other.transform.position, 1, null, null);
           
                Invoke("DamageDelay", 0.3f);
                return;
            }

            if (other.gameObject.tag == "BClaw" && damageOnce == false)
            {
                damageOnce = true;
                bloodEffect.enabled = true;
                health.TakeDamage(other.transform.position, other.transform.position, 1, null, null);
                
                Invoke("DamageDelay", 0.3f);
                return;
            }
            if (other.gameObject.tag == "Fire" && damageOnce == false)
            {
                damageOnce = true;
                bloodEffect.enabled = true;
                health.TakeDamage(other.transform.position, other.transform.position, 1, null, null);
                
                Invoke("DamageDelay", 0.3f);
                return;
            }
            if (other.gameObject.tag == "Meteor" && damageOnce == false)
            {
                damageOnce = true;
                bloodEffect.enabled = true;
                health.TakeDamage(other.transform.position, other.transform.position, 1, null, null);
                
                Invoke("DamageDelay", 0.3f);
                return;
            }
            if (other.gameObject.tag == "Sword" && damageOnce == false)
            {
                damageOnce = true;
                bloodEffect.enabled = true;
                health.TakeDamage(other.transform.position, other.transform.position, 1, null, null);
              
                Invoke("DamageDelay", 0.3f);
                return;
            }
        }
        else
        {
            // With a shield, the hit is absorbed and no health is lost. The first matching tag
            // sets damageOnce, which makes the later tag checks fail, so only one ShieldOn runs
            // per contact. DamageDelay is queued twice: at 0.3 seconds here and at 0.6 seconds
            // from ShieldOn. The shield overlay therefore goes off after 0.3 seconds. There is no
            // return here, so the item checks below still run.
            if (other.gameObject.tag == "EClaw" && damageOnce == false)
            {
                damageOnce = true;
                ShieldOn();
                Invoke("DamageDelay", 0.3f);
            }

            if (other.gameObject.tag == "BClaw" && damageOnce == false)
            {
                damageOnce = true;
                ShieldOn();
                Invoke("DamageDelay", 0.3f);
            }
            if (other.gameObject.tag == "Fire" && damageOnce == false)
            {
                damageOnce = true;
                ShieldOn();
                Invoke("DamageDelay", 0.3f);
            }
            if (other.gameObject.tag == "Sword" && damageOnce == false)
            {
                damageOnce = true;
                ShieldOn();
                Invoke("DamageDelay", 0.3f);
            }

            if (other.gameObject.tag == "Meteor" && damageOnce == false)
            {
                damageOnce = true;
                ShieldOn();
                Invoke("DamageDelay", 0.3f);
            }
        }


        // All pickups share itemD, so only one item is collected per 0.6 to 0.7 second window. A
        // second item touched in that window stays in the scene.
        if (other.gameObject.tag == "Ammo" && itemD == false)//アイテムを取ったら
        {
            itemD = true;
            
            audioSource.PlayOneShot(itemPickUpSound);
            m_InventoryManager.GetAmmoOriginal2();
            Destroy(other.gameObject); // アイテムを消去

            Invoke("ItemD",0.7f);
            
            
        }

        if(other.gameObject.tag == "Crystal" && itemD == false)
        {
            itemD = true;
            Destroy(other.gameObject); // アイテムを消去

            Invoke("ItemD",0.6f);
        }

        if (other.gameObject.tag == "Rune" && itemD == false)
        {
            itemD = true;
            // The Rune collider sits on a child object, so its parent is what gets destroyed.
            Destroy(other.gameObject.transform.parent.gameObject); // アイテムを消去

            Invoke("ItemD",0.6f);
        }

        if(other.gameObject.tag == "HP" && itemD == false)
        {
            itemD = true;
            Destroy(other.gameObject);
            // Raises maximum health through GameManager.
            manager.HPMaxUP();

            Invoke("ItemD",0.6f);
        }

        
    }

     /// <summary>
     /// Flashes the blood overlay for 0.6 seconds without changing health or damageOnce.
     /// </summary>
     public void BloodHit()
    {
        bloodEffect.enabled = true;
        Invoke("BloodD", 0.6f);
    }

    void BloodD()
    {
        bloodEffect.enabled = false;
    }

    void OnTriggerStay(Collider other)
    {

     }

    void OnTriggerExit(Collider other)
    {
       
    }

    public void EventOff()
    {
        houseOnce = false;
    }

    void OnParticleCollision(GameObject other)
    {
        


    }

      void ItemD()
    {
        itemD = false;
    }

    /// <summary>
    /// Shows the shield overlay and plays its sound. The queued DamageDelay hides the overlay again
    /// and also clears damageOnce and the blood overlay.
    /// </summary>
    public void ShieldOn()
    {
       
      shieldEffect.enabled = true;
      
      audioSource.PlayOneShot(shieldSound);
      
      Invoke("DamageDelay", 0.6f);
    }

    /// <summary>
    /// Shared reset for both damage paths: hides both overlays and lets hazard contacts register
    /// again.
    /// </summary>
    void DamageDelay()
    {
       shieldEffect.enabled = false;
       bloodEffect.enabled = false;
       damageOnce = false;
    }
}
