/*
 * Drives a hero that walks with a NavMeshAgent to its current target, attacks on a timer, and
 * switches targets between the main enemy and the fighters that hit it. Start builds a list of the
 * player and the children of "OtherSentouins". SetTarget reads their HP through ISENTOUINControl
 * to drop a beaten target. OnTriggerEnter records the last attacker from its attack collider.
 * Update runs Move or Attack by state until GameManager calls GameEndAction, and GameStartWait
 * holds movement back during the start delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class HeroControl : MonoBehaviour , IGameEndActions, IGameStartWait
{
    private HeroState state;
    public enum HeroState
    {
        Wait,
        Move,
        Attack,
    }

    //参照を取得するオブジェクト
    private GameObject MainEnemy;
    private GameObject Player;
    private GameObject OtherEnemy;
    /// <summary>
    /// Bundles one possible target with its HP-reporting control and the attack collider found
    /// among its children.
    /// </summary>
    private class Enemies
    {
        public GameObject Enemyobj;
        public ISENTOUINControl EnemyComponent;
        public SENTOUINAttackCollider EnemyAttackCollider;
        public Enemies(GameObject obj)
        {
            Enemyobj = obj;
            EnemyComponent = obj.GetComponent<ISENTOUINControl>();
            EnemyAttackCollider = obj.GetComponentInChildren<SENTOUINAttackCollider>();
        }
    }
    [SerializeField]
    private GameObject Weapon;
    private Collider WeaponCollider;
    private List<Enemies> EnemyList;
    private GameObject TargetEnemy;
    private GameObject AttackedEnemy;


    //他のオブジェクトから参照するコンポーネント
    private NavMeshAgent navMeshAgent;
    private Animator animator;

    //攻撃、攻撃待機関係の変数
    private float AttackWaitTime;
    /// <summary>
    /// Length of one attack cycle in seconds; the weapon collider is live only inside part of it.
    /// </summary>
    private const float DefaultAttackWaitTime = 1f;
    private readonly int SpeedHash = Animator.StringToHash("MoveSpeed");
    private readonly int Attack1Hash = Animator.StringToHash("Attack01");
    private readonly int Attack2Hash = Animator.StringToHash("Attack02");

    //ターゲット変更用変数

    private int AttackToMainCount;

    /// <summary>
    /// Counts the player plus each fighter, which is how many EnemyList entries SetTarget searches.
    /// </summary>
    private int SentouinCount;

    //SE
    [SerializeField]
    AudioSource HitSE;

    //変更通知
    [SerializeField]
    GameObject NoticeMark;
    [SerializeField]
    AudioSource NoticeSE;


    //スタート、エンド
    bool StartWait;
    bool GameEnd;

    

    /// <summary>
    /// The main enemy, player and fighter group are found by exact object name, so those names must
    /// exist in the scene.
    /// </summary>
    void Awake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        MainEnemy = GameObject.Find("KAIJIN");
        Player = GameObject.Find("Player");
        OtherEnemy = GameObject.Find("OtherSentouins");
        WeaponCollider = Weapon.GetComponent<Collider>();

        HitSE.volume = 0.25f;
    }

    void Start()
    {
        //参照の取得
        EnemyList = new List<Enemies>();

        // The player is listed and counted like any other fighter.
        EnemyList.Add(new Enemies(Player));
        SentouinCount++;
        for (int i = 0; i < OtherEnemy.transform.childCount; i++)
        {
            EnemyList.Add(new Enemies(OtherEnemy.transform.GetChild(i).gameObject));
            SentouinCount++;
        }

        //戦闘員を倒した場合はターゲットをオブジェクトの参照をはさんで変更する
        AttackToMainCount = 0;

        //初期化
        AttackWaitTime = 0;
        // Each hero begins by heading for the main enemy.
        TargetEnemy = MainEnemy;
        AttackedEnemy = null ;
        WeaponCollider.enabled = false;
        state = HeroState.Move;

        NoticeMark.SetActive(false);

        StartWait = true;
        GameEnd = false;
    }


    void Update()
    {
        if (!GameEnd)
        {
            switch (state)
            {
                case HeroState.Wait:
                    break;

                case HeroState.Move:
                    Move();
                    break;

                case HeroState.Attack:
                    Attack();
                    break;
            }
        }
    }

    public IEnumerator GameStartWait(float waitseconds)
    {
        yield return new WaitForSeconds(waitseconds);
        StartWait = false;
    }
    void Attack()
    {
        //ターゲット変更
        SetTarget();
        //ターゲットとして設定された敵の距離の差が5未満
        if (Vector3.Distance(TargetEnemy.transform.position, transform.position) < 5)
        {
            //攻撃
            //移動速度を０にしつつ、攻撃のアニメーションを再生
            //AttackWaitTimeが０未満になったら攻撃し、またAttackWaitTimeをリセットする
            if (AttackWaitTime < 0)
            {
                // AttackWaitTime starts at 0, so the first in-range frame only pushes it negative
                // and the next frame swings.
                AttackToEnemy();

                AttackWaitTime = DefaultAttackWaitTime;
            }
            else
            {
                AttackWaitTime -= Time.deltaTime;
                // After a reset to 1, the collider turns on at 0.7 and off at 0.2 or below. It is
                // live from about 0.3 to 0.8 seconds after each swing.
                if(AttackWaitTime <= 0.7f){
                    WeaponCollider.enabled = true;
                }
                if(AttackWaitTime <= 0.19999999f)
                {
                    WeaponCollider.enabled = false;
                }
            }
        }
        else
        {
            //ターゲットが離れたら移動に戻る
            WeaponCollider.enabled = false;

            // Within 20 it simply resumes moving; farther away, the target is re-evaluated before
            // moving again.
            if(Vector3.Distance(TargetEnemy.transform.position,transform.position) < 20)
            {
                state = HeroState.Move;
            }
            else
            {
                SetTarget();
                state = HeroState.Move;
            }
        }
    }

    //ターゲットの変更
    private void SetTarget()
    {
        // A player or fighter target is looked up in EnemyList, and once its HP is 0 or less the
        // hero returns to the main enemy.
        if (TargetEnemy == Player || TargetEnemy.tag == "OtherSENTOUIN"){
            for(int i = 0; i < SentouinCount; i++)
            {
                if(EnemyList[i].Enemyobj == TargetEnemy)
                {
                    if (EnemyList[i].EnemyComponent.GetHP() <= 0)
                    {
                        ChangeTarget(MainEnemy);
                    }
                    break;
                }
            }
            
        }
        else
        {
            // With the main enemy targeted, AttackedEnemy set by OnTriggerEnter decides whether to
            // turn on the fighter that hit the hero.
            if (AttackedEnemy != null)
            {
                //メインエネミーを攻撃した数が3以上の場合、または、メインエネミーと自身の距離が5より大きいならターゲットを攻撃してきた戦闘員に変更
                if (AttackToMainCount >= 3 || Vector3.Distance(MainEnemy.transform.position, transform.position) > 5)
                {
                    ChangeTarget(AttackedEnemy);
                    Debug.Log("ターゲットを戦闘員に変更");
                    
                    AttackToMainCount = 0;

                    AttackedEnemy = null;

                }
                //それ以外の場合はターゲットにしない(隙があるようなヒーロー感を出したい。)
                else if (AttackToMainCount < 5)
                {
                    Debug.Log("ターゲットを変更しない");
                    AttackedEnemy = null;
                }
                
            }
            else
            {
                ChangeTarget(MainEnemy);
            }
            
        }
        
    }

    //攻撃
    private void AttackToEnemy()
    {
        Debug.Log("ヒーローが攻撃");
        if (TargetEnemy == MainEnemy)
        {
            // This count feeds the three-hit rule in SetTarget.
            AttackToMainCount ++;
        }
        navMeshAgent.speed = 0;
        animator.SetFloat(SpeedHash, navMeshAgent.speed);

        // The y of the hero itself is kept so it turns only around the vertical axis.
        transform.LookAt(
            new Vector3(
                TargetEnemy.transform.position.x,
                transform.position.y,
                TargetEnemy.transform.position.z
            )
        );

        animator.SetTrigger(Attack1Hash);
        // The swing starts with the collider off; Attack enables it later in the cycle.
        WeaponCollider.enabled = false;

    }

    //移動
    private void Move()
    {
        if (!StartWait)
        {
            MoveToEnemy();

            // Speeds up 0.5 per frame to a cap of 3, so from 0 it takes six frames.
            navMeshAgent.speed += 0.5f;
            if (navMeshAgent.speed > 3)
            {
                navMeshAgent.speed = 3;
            }
            animator.SetFloat(SpeedHash, navMeshAgent.speed);

            //目的地との距離が1未満で移動完了
            if (Vector3.Distance(navMeshAgent.destination, transform.position) < 1)
            {

                MoveStop();
                state = HeroState.Attack;
            }
        }
        else
        {
            navMeshAgent.speed = 0;
            animator.SetFloat(SpeedHash, navMeshAgent.speed);
        }
    }

    //移動中
    private void MoveToEnemy()
    {
        Debug.Log("移動中");
        // Aims 2 units ahead of the target along its facing. A target at (0,0,0) facing +z gives
        // (0,0,2).
        Vector3 Heading = TargetEnemy.transform.forward;
        const int Dist = 2;
        Vector3 fromCenterPosition = TargetEnemy.transform.position + Dist * Heading;
        navMeshAgent.SetDestination(fromCenterPosition);

        //移動の向きをターゲットに向ける
        transform.LookAt(
            new Vector3(
                TargetEnemy.transform.position.x,
                transform.position.y,
                TargetEnemy.transform.position.z
            )
        );
    }

    private void MoveStop()
    {
        Debug.Log("移動完了");
        navMeshAgent.speed = 0;
        animator.SetFloat(SpeedHash, navMeshAgent.speed);
        
    }

    private void ChangeTarget(GameObject target)
    {
        TargetEnemy = target;
        // The warning sound and mark appear only when the player becomes the target.
        if (target == Player)
        {
            StartCoroutine(Notice());
        }
    }

    //通達
    private IEnumerator Notice()
    {

        //SEをならす

        if (!NoticeSE.isPlaying)
        {
            // A sound still playing is not restarted; the mark shows for 3 seconds.
            NoticeSE.Play();
        }

        //マークを表示
        NoticeMark.SetActive(true);
        yield return new WaitForSeconds(3f);
        NoticeMark.SetActive(false);
        yield break;

    }

    //終了通達
    public void GameEndAction()
    {
        // Setting GameEnd stops Update from running Move or Attack; the agent is halted and the
        // mark hidden.
        GameEnd = true;
        navMeshAgent.speed = 0;
        animator.SetFloat(SpeedHash, navMeshAgent.speed);
        NoticeMark.SetActive(false);
    }

    //攻撃されたら。接触した参照先にある「SENTOUINAttackCollider.cs」から戦闘員を取る。
    void OnTriggerEnter(Collider other)
    {
        // Only enabled colliders tagged "SENTOUINAttackRange" count, and they must carry
        // SENTOUINAttackCollider to name the attacker.
        if (other.enabled == true)
        {
            //戦闘員の攻撃が接触
            if (other.tag == "SENTOUINAttackRange")
            {
                Debug.Log("ヒーローが戦闘員から攻撃された");
                AttackedEnemy = other.GetComponent<SENTOUINAttackCollider>().GetColliderRoot();
                PlaySE_Hit();
            }
        }
        
    }

    void PlaySE_Hit()
    {
        HitSE.Play();
    }
}
