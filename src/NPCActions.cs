/*
 * Drives an enemy NPC. While the game runs, each frame applies gravity and ground checks, steers a
 * NavMeshAgent toward the nearest child of the "Heros" object, and swings when within 1.5 units.
 * NPCControl supplies the knocked-out flag; when it turns true, Update starts the Down coroutine,
 * whose Downing flag halts movement until the respawn animation ends. StartWait blocks moving and
 * attacking until GameStartWait finishes, and GameEndAction sets GameEnd, which Update checks
 * first, so the NPC stops for good.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class NPCActions : MonoBehaviour, IGameEndActions, IGameStartWait
{
    /// <summary>
    /// The parent object whose direct children, collected once in Start, are the possible targets.
    /// </summary>
    private GameObject Heros;
    private List<GameObject> HeroList;
    private GameObject Target;

    private NavMeshAgent navMeshAgent;

    //移動用
    [SerializeField]
    private float SpeedChangeRate = 10f;

    private readonly int SpeedHash = Animator.StringToHash("Speed");
    private readonly int JumpHash = Animator.StringToHash("Jump");
    private readonly int GroundedHash = Animator.StringToHash("Grounded");
    private readonly int FreeFallHash = Animator.StringToHash("FreeFall");
    private readonly int MotionSpeedHash = Animator.StringToHash("MotionSpeed");
    private readonly int KnockOutHash = Animator.StringToHash("KnockOut");
    private readonly int RespawnHash = Animator.StringToHash("Respawn");
    private readonly int AttackHash = Animator.StringToHash("Attack");

    private float AnimationBlend;

    [SerializeField]
    private LayerMask GroundLayer;

    private Animator animator;

    private Vector3 MoveVelocity;

    /// <summary>
    /// True for 1.5 s after an attack starts; NPCControl reads it through GetAttacking to enable
    /// the attack collider.
    /// </summary>
    private bool Attacking;
    private bool Downing { get; set; } = false;
    /// <summary>
    /// Total knockdown length in seconds; NPCControl.Respawn waits this long, and Down splits it
    /// into lying time plus a final 2 s of respawn.
    /// </summary>
    public float DefaultDowningTime { get; } = 10f;

    private NPCControl NPCcontrol;
    /// <summary>
    /// Set true in Start and cleared only when another script runs GameStartWait as a coroutine.
    /// </summary>
    public bool StartWait { get; private set; }
    public bool GameEnd { get; private set; }

    [SerializeField]
    private AudioSource KnockoutSE;

    private void Awake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        NPCcontrol = GetComponent<NPCControl>();
        animator = GetComponent<Animator>();
        animator.fireEvents = false;

        Heros = GameObject.Find("Heros");

        Target = null;
    }

    private void Start()
    {
        Attacking = false;
        Downing = false;
        HeroList = new();
        // Only direct children are taken, in hierarchy order, and the list is not refreshed
        // afterwards.
        for(int i = 0; i < Heros.transform.childCount; i++)
        {
            HeroList.Add(Heros.transform.GetChild(i).gameObject);
        }
        StartWait = true;
        GameEnd = false;
        KnockoutSE.volume = 0.25f;
    }

    private void Update()
    {
        if(!GameEnd)
        {
            if(!NPCcontrol.GetKnockOut())
            {
                Jump();
                Move();
                Attack();
            }
            else
            {
                // Downing stays true for the whole Down coroutine, so only one coroutine starts
                // per knockdown even though the knock-out flag stays set across many frames.
                if(!Downing)
                {
                    StartCoroutine(Down());
                }
            }   
        }
    }

    //ゲーム開始待ち
    public IEnumerator GameStartWait(float waitseconds)
    {
        yield return new WaitForSeconds(waitseconds);
        StartWait = false;
    }

    private void Jump()
    {
        //ジャンプ（MoveVelocity.y変更）
        MoveVelocity.y += Physics.gravity.y * Time.deltaTime;

        Debug.Log(GroundCheck());

        if(!GroundCheck())//空中処理
        {
            animator.SetBool(FreeFallHash, true);

            //終端速度チェック
            if (MoveVelocity.y < -9.8f)
            {
                // Caps the falling speed at 9.8 units per second.
                MoveVelocity.y = -9.8f;
            }
        }
        else//地上処理
        {
            //接地していて一定以上の降下速度の時の補正
            if (MoveVelocity.y < -2f)
            {
                // While grounded, the downward speed is held at 2 so the value does not keep
                // growing while standing.
                MoveVelocity.y = -2f;
            }

            animator.SetBool(FreeFallHash, false);
        }

        animator.SetBool(GroundedHash, GroundCheck());
    }


    //地上チェック
    private bool GroundCheck()
    {
        // Uses a sphere of radius 0.28 centred 0.14 below the pivot, tested only against
        // GroundLayer and ignoring trigger colliders.
        return Physics.CheckSphere(new Vector3(transform.position.x, transform.position.y - 0.14f, transform.position.z),0.28f, GroundLayer.value, QueryTriggerInteraction.Ignore);
    }

    //移動処理
    private void Move()
    {
        if(!StartWait)
        {
            if(!Attacking && !Downing)
            {
                // Re-picks the nearest hero every frame, so the target can switch as distances
                // change.
                SetTarget();
                //ターゲット移動
                navMeshAgent.SetDestination(Target.transform.position);
                transform.LookAt(new Vector3(Target.transform.position.x, transform.position.y, Target.transform.position.z));

                //足踏みを防ぎつつ加速
                navMeshAgent.speed += 0.5f;
                if (navMeshAgent.speed > 3f)
                {
                    navMeshAgent.speed = 3f;
                }
            }
            else
            {
                navMeshAgent.speed = 0;
            } 
        }
        else
        {
            navMeshAgent.speed = 0;
        }

        // Eases the animator speed toward the agent speed; with SpeedChangeRate 10 and a 0.02 s
        // frame it closes 20% of the gap per frame.
        AnimationBlend = Mathf.Lerp(AnimationBlend, navMeshAgent.speed, Time.deltaTime * SpeedChangeRate);

        //アニメーターに送る
        animator.SetFloat(SpeedHash, AnimationBlend);
        animator.SetFloat(MotionSpeedHash, 1);
    }

    //次のターゲットのセット
    private void SetTarget()
    {
        GameObject result = null;

        // Linear scan that keeps the closest hero; on equal distances the earlier child is kept,
        // and an empty list leaves Target null.
        for(int i = 0; i < HeroList.Count; i++)
        {

            if(result == null)//初期値
            {
                result = HeroList[i];
            }
            else
            {
                float result_dis = Vector3.Distance(transform.position, result.transform.position);
                //決定ターゲットより近ければ
                if(Vector3.Distance(transform.position, HeroList[i].transform.position) < result_dis)
                {
                    result = HeroList[i];
                }
            }
        }

        Target = result;

        if(Target == null)
        {
            Debug.Log("戦闘員がターゲットを見つけられない");
        }
    }

    //攻撃判定
    private void Attack()
    {

        if(!StartWait && GroundCheck())//プレイヤーの準備中は攻撃しない
        {
            if(!Attacking)//二重反応しない
            {
                // Distance is measured between pivots, so height differences count toward the 1.5
                // threshold.
                if(Vector3.Distance(transform.position, Target.transform.position) < 1.5f)//一定の距離に近づいたら殴る
                {
                    //完全に一旦停止
                    navMeshAgent.speed = 0f;

                    //振りモーションの時間をとるため、コルーチを使う
                    animator.SetTrigger(AttackHash);
                    // AttackTimeControl sets Attacking at once, so the !Attacking check blocks a
                    // second trigger for 1.5 s.
                    StartCoroutine(AttackTimeControl());


                }  
            }
        }
    }

    //攻撃の時間管理
    private IEnumerator AttackTimeControl()
    {
        Attacking = true;

        //攻撃モーションが終わったら解除
        yield return new WaitForSeconds(1.5f);

        Attacking = false;
    }

    private IEnumerator Down()
    {
        Downing = true;
        navMeshAgent.speed = 0;
        animator.SetFloat(SpeedHash, navMeshAgent.speed);
        animator.SetTrigger(KnockOutHash);
        PlaySE_Knockout();

        // With the default 10 s, the NPC lies down for 8 s and spends the last 2 s in the respawn
        // animation, ending together with NPCControl's 10 s knock-out wait.
        yield return new WaitForSeconds(DefaultDowningTime - 2f);

        // If the game ended during the wait, Downing stays true and no respawn plays.
        if(GameEnd)
        {
            yield break;
        }
        else
        {
            animator.SetTrigger(RespawnHash);
            yield return new WaitForSeconds(2f);
            Downing = false;
            // Clears the trigger in case the animator has not consumed it, so it cannot fire on a
            // later state change.
            animator.ResetTrigger(RespawnHash);
        }
    }

    public bool GetAttacking()
    {
        return Attacking;
    }

    //ゲーム終了時の挙動
    public void GameEndAction()
    {
        // Update stops once GameEnd is set, so the zero speed set here is never ramped back up.
        navMeshAgent.speed = 0;
        GameEnd = true;

        animator.SetTrigger(KnockOutHash);
        PlaySE_Knockout();
    }

    private void PlaySE_Knockout()
    {
        KnockoutSE.Play();
    }
}
