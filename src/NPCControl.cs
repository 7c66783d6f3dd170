using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hit points and knockout state for an enemy fighter. Also switches its attack collider in step
/// with NPCActions.
/// </summary>
public class NPCControl : MonoBehaviour, ISENTOUINControl, IDamage
{
    protected GameObject HeroWeapon;

    [HideInInspector]
    public int DefaultHitPoint { get; private set; }//初期HP（最大値）
    
    public int HitPoint { get; private set; }//現在のHP
    
    private SENTOUINAttackCollider attackcolscript;
    protected Collider AttackCollider;

    private NPCActions NPCactions;//隣接しているNPCActionsスクリプト

    [SerializeField]
    private AudioSource HitSE;

    public bool KnockOut { get; private set; }

    private void Awake()
    {
        //隣接スクリプト取得
        NPCactions = GetComponent<NPCActions>();

        attackcolscript = GetComponentInChildren<SENTOUINAttackCollider>();
        // Fetched again in Update whenever the reference has become null.
        AttackCollider = attackcolscript.GetCollider();

        this.HeroWeapon = GameObject.FindGameObjectWithTag("HeroWeapon");

        HitSE.volume = 0.25f;
    }

    //初期化処理
    void Start()
    {
        // Set in Start rather than in Awake, so HitPoint reads 0 until the first frame runs.
        DefaultHitPoint = 10;
        HitPoint = DefaultHitPoint;
    }

    //定常的に行う挙動
    void Update()
    {
        if(AttackCollider == null)
        {
            AttackCollider = attackcolscript.GetCollider();
        }
        Attack();
    }


    //攻撃判定
    public void Attack()
    {
        // The collider is enabled only while NPCActions reports an attack in progress.
        AttackCollider.enabled = NPCactions.GetAttacking();
    }

    //戦闘員の被ダメージ関数
    public void Damage()
    {

        // Hits are ignored while knocked out. With 10 HP and 2 per hit, the fifth hit knocks the
        // fighter out.
        if(!KnockOut)
        {
            HitPoint -= 2;

            PlaySE_Hit();

            if(HitPoint <= 0)
            {
                //ダウンした時の挙動を記述
                Debug.Log("戦闘員がダウン");

                // KnockOut turns true on the first line of Respawn, so later hits cannot start a
                // second one.
                StartCoroutine(Respawn());
            }
        }
    }

    //プレイヤー出現関数
    public IEnumerator Respawn()
    {
        //戦闘員が動けない時間をとる
        KnockOut = true;

        // HP refills only after DefaultDowningTime (10 s), the same time the NPCActions down
        // sequence lasts.
        yield return new WaitForSeconds(NPCactions.DefaultDowningTime);
        HitPoint = DefaultHitPoint;

        KnockOut = false;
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

    private void PlaySE_Hit()
    {
        HitSE.Play();
    }
}
