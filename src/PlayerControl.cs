/*
 * Tracks the player's hit points, damage taken, mistakes and knock-out state, and passes the
 * damage and mistake totals to PlayerScoreCalculator every frame. A looping Autoheal coroutine
 * adds 1 HP per second while isHealing is true. Damage subtracts 2 HP, restarts HealStop to pause
 * healing for 5 seconds, and starts Respawn at 0 HP. Respawn stops healing, waits
 * PlayerActions.DefaultDowningTime, restores full HP and restarts Autoheal. Update also copies
 * PlayerActions' attacking flag onto the child attack collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//プレイヤーの制御（体力、ダメージ判定、障害物にあたった時の挙動）
[RequireComponent(typeof(CharacterController))]
public class PlayerControl : MonoBehaviour, ISENTOUINControl, IDamage, IAutoheal, IMistake
{

    //キャラクターの最大体力
    [SerializeField]
    public int DefaultHitPoint;

    protected GameObject HeroWeapon;

    public int HitPoint { get; private set; }//現在のHIP
    
    private SENTOUINAttackCollider attackcolscript;

    protected Collider AttackCollider;

    private PlayerActions playerActions;//隣接しているPlayerActionsスクリプト
    /// <summary>
    /// Written by HealStop and Respawn and read by Autoheal on each 1 s tick.
    /// </summary>
    private bool isHealing;//体力が自動回復中かどうかのフラグ。外部からは変更不可

    [SerializeField]
    private AudioSource HitSE;

    //コールーチン記録
    private IEnumerator autoheal;
    /// <summary>
    /// Kept so that Damage can stop the running pause before starting a new one; this makes each
    /// hit reset the 5 s countdown.
    /// </summary>
    private IEnumerator healstop;
    private IEnumerator respawn;

    public bool KnockOut { get; private set; }

    public int DamageSum { get; private set; }//総ダメージ数(スコア計算用)

    public int MistakeSum { get; private set; }//総ミス数

    [SerializeField]
    private GameObject scorecalc_obj;

    public PlayerScoreCalculator scorecalc { get; private set; }//スコア計算スクリプト

    private void Awake()
    {
        //隣接スクリプト取得
        playerActions = GetComponent<PlayerActions>();

        attackcolscript = GetComponentInChildren<SENTOUINAttackCollider>();
        AttackCollider = attackcolscript.GetCollider();

        scorecalc = scorecalc_obj.GetComponent<PlayerScoreCalculator>();
    }

    //初期化処理
    void Start()
    {
        HitPoint = DefaultHitPoint;

        HeroWeapon = GameObject.FindGameObjectWithTag("HeroWeapon");

        DamageSum = 0;
        MistakeSum = 0;

        healstop = HealStop();
        autoheal = Autoheal();
        respawn = Respawn();
        StartCoroutine(autoheal);
        isHealing = true;
    }

    //定常的に行う挙動
    void Update()
    {
        //AttackColliderが何故か消滅することがあるので再取得する
        if(AttackCollider == null)
        {
            AttackCollider = attackcolscript.GetCollider();
        }


        Attack();

        // The score is recomputed from the running totals every frame rather than adjusted per
        // event.
        scorecalc.ScoreCalculation(DamageSum, MistakeSum);
    }


    //攻撃判定
    public void Attack()
    {
        AttackCollider.enabled = playerActions.GetAttacking();
    }

    //プレイヤーの被ダメージ関数
    public void Damage()
    {
        if (!KnockOut)
        {
            // Stopping the old HealStop before it sets isHealing back is what restarts the pause;
            // for example, hits at 0 s and 3 s keep healing off until 8 s.
            StopCoroutine(healstop);
            healstop = null;

            healstop = HealStop();
            StartCoroutine(healstop);

            HitPoint -= 2;
            // DamageSum becomes the first argument to ScoreCalculation, from which MistakeSum is
            // subtracted.
            DamageSum += 2;


            PlaySE_Hit();

            // The first hit that leaves 0 or less starts Respawn; later hits are skipped because
            // KnockOut is set at once.
            if(HitPoint <= 0)
            {
                //ダウンした時の挙動を記述
                Debug.Log("戦闘員がダウン");

                StartCoroutine(Respawn());
            }
        }
    }

    //ミス数の加算関数
    public void Mistake()
    {
        MistakeSum++;
    }


    //プレイヤー出現関数
    public IEnumerator Respawn()
    {
        //プレイヤーが動けない時間をとる
        KnockOut = true;
        if(autoheal != null)
        {
            StopCoroutine(autoheal);
            autoheal = null;
        }
        isHealing = false;
        yield return new WaitForSeconds(playerActions.DefaultDowningTime);//コルーチンで時間を稼ぐ

        HitPoint = DefaultHitPoint;

        KnockOut = false;
        autoheal = Autoheal();
        StartCoroutine(autoheal);
        isHealing = true;
    }

    //定常的な体力回復（コールーチン使用）
    public IEnumerator Autoheal()
    {
        while(true)
        {
            // HP rises by 1 per second up to DefaultHitPoint; for example, from 6 of 10 it takes
            // four ticks to reach full.
            if(isHealing && HitPoint < DefaultHitPoint)
            {
                HitPoint += 1;
            }

            yield return new WaitForSeconds(1f);
        }
    }
    
    //体力回復停止
    private IEnumerator HealStop()
    {
        isHealing = false;//体力回復フラグを降ろす

        //5秒間体力回復停止
        yield return new WaitForSeconds(5f);

        isHealing = true;//体力回復を再開

    }

    //HP情報の取得
    public int GetHP()
    {
        return HitPoint;
    }

    //ダウン状態を取得
    public bool GetKnockOut()
    {
        return KnockOut;
    }

                                            


    //総ダメージを取得
    public int GetDamageSum()
    {
        return DamageSum;
    }

    //SEを鳴らす関数
    public void PlaySE_Hit()
    {
        HitSE.Play();
    }
}
