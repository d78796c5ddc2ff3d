/*
 * Relays hits from the Gun in gun1 to this object's own OnRaycastHit subscribers, and deals damage
 * to Enemy-tagged colliders. The first instance becomes Instance, and later ones destroy their
 * GameObject. Update removes and re-adds the handler each frame, so gun1 holds one subscription
 * from this object.
 */
using System;
using GameBuilders.FPSBuilder.Core.Player;
using GameBuilders.FPSBuilder.Core.Weapons;
using UnityEngine;

public class GameCreator : MonoBehaviour
{
    private bool damageOnce;
    // シングルトンとして動作するように静的インスタンスを定義
    public static GameCreator Instance { get; private set; }

    // Gunがレイキャストを成功させたときに発火するイベント
    public event Action<RaycastHit> OnRaycastHit;
    public Gun gun1;
    public GameObject player;
    private void Awake()
    {
        // シングルトンのセットアップ
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Awake carries on past this call, so a duplicate subscribes too until its OnDestroy
            // removes it.
            Destroy(gameObject);
        }
        if(gun1 != null)
        {
            gun1.OnRaycastHit += HandleRaycastHit; // イベントをリッスン
        }
        else
        {
            Debug.Log("GUNGANE-yo");
        }
        
    }
    private void Update()
    {
        if(gun1 != null)
        {
            gun1.OnRaycastHit -= HandleRaycastHit;
            gun1.OnRaycastHit += HandleRaycastHit; // イベントをリッスン
        }
        else
        {
            Debug.Log("GUNGANE-yo");
        }
    }

    // The gun may outlive this component, a duplicate included, so the handler leaves with it.
    private void OnDestroy()
    {
        if(gun1 != null)
        {
            gun1.OnRaycastHit -= HandleRaycastHit;
        }
    }

    // Gunのイベントが発火したときに実行されるメソッド
    public void HandleRaycastHit(RaycastHit hitInfo)
    {
        //Gun経由でレイキャストのヒット情報が通知されたら、
        //購読者（例：ターゲット生成側など）に対してイベントを発火。
        OnRaycastHit?.Invoke(hitInfo);


        // ここでエフェクトの生成、スコア加算、UI更新などの処理を行う
        if (hitInfo.collider.gameObject.tag == "Enemy" && !damageOnce)
        {
            // damageOnce lets at most one hit deal damage per 0.2 s, shared across all enemies;
            // each hit deals 2, with the collider's position passed twice and player given as the
            // source.
            damageOnce = true;
            hitInfo.collider.gameObject.GetComponent<EnemyAI.EnemyHealth>().TakeDamage(hitInfo.collider.gameObject.transform.position, hitInfo.collider.gameObject.transform.position, 2f, null, player);
            Invoke("DamageDelay", 0.2f);
        }
    }
    void DamageDelay()
    {
        damageOnce = false;
    }
}
