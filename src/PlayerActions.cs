/*
 * Moves and animates the player character through a CharacterController, using the flags and
 * vectors stored by PlayerGetInputEvents, and turns the camera target for look input in
 * LateUpdate. Each Update applies gravity and jumping, then walking or sprinting relative to the
 * main camera's yaw, then the attack. If PlayerControl reports a knock-out, Update instead starts
 * a Down coroutine that plays the knockdown and respawn animations. StartWait, cleared by
 * GameStartWait after a delay, blocks jumping, moving and attacking. GameEndAction stops all of
 * Update, while the camera can still turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(CharacterController))]
public class PlayerActions : MonoBehaviour, IGameEndActions, IGameStartWait
{
    //PlayerInputスクリプト
    private PlayerInput playerInput;
    private readonly int SpeedHash = Animator.StringToHash("Speed");
    private readonly int JumpHash = Animator.StringToHash("Jump");
    private readonly int GroundedHash = Animator.StringToHash("Grounded");
    private readonly int FreeFallHash = Animator.StringToHash("FreeFall");
    private readonly int MotionSpeedHash = Animator.StringToHash("MotionSpeed");
    private readonly int KnockOutHash = Animator.StringToHash("KnockOut");
    private readonly int RespawnHash = Animator.StringToHash("Respawn");
    private readonly int AttackHash = Animator.StringToHash("Attack");

    //アニメーション変更のスムーズ用
    private float AnimationBlend = 0;
    //移動とかに使うキャラクターコントローラー
    private CharacterController charactercontroller;
    //接地判定に使う層
    [SerializeField]
    private LayerMask GroundLayer;
    //接地判定の位置
    [SerializeField]
    private Vector3 GroundCheckPositionOffset;
    //接地判定の半径
    private float GroundCheckRadius = 0.28f;
    //入力イベントのスクリプト
    private PlayerGetInputEvents inputevents;
    //Animatorコンポーネント
    private Animator animator;

    //移動速度
    [SerializeField]
    private float MoveSpeed = 2f;//歩く
    /// <summary>
    /// The sprint speed applies while the sprint flag is held; either speed is scaled by the stick
    /// magnitude when the speed is eased.
    /// </summary>
    [SerializeField]
    private float SprintSpeed = 5.335f;//走る

    //移動角度スムーズ用
    [SerializeField]
    private float RotationSmoothTime = 0.12f;
    //移動速度スムーズ用
    [SerializeField]
    private float SpeedChangeRate = 10f;
    //ジャンプの高さ
    [SerializeField]
    private float JumpHeight = 1.2f;
    //ジャンプ以外の毎フレームで飛ぶ用べクトル
    private Vector3 MoveVelocity;

    /// <summary>
    /// Each flag is true for 1 s after its action starts and blocks that action from re-triggering;
    /// Attacking also forces the target speed to 0 and, through GetAttacking, enables
    /// PlayerControl's attack collider.
    /// </summary>
    bool Jumping;
    bool Attacking;

    //回転速度を調整したりするのに使う
    private float smoothdampref;
    /// <summary>
    /// The last movement yaw in degrees, kept between frames so the character keeps travelling
    /// along it while the speed eases down after input stops.
    /// </summary>
    private float NowRotation;
    private float NowSpeed;

    //カメラ関係
    private GameObject maincamera;
    private GameObject CameraTarget;
    private float CameraTargetYaw;
    private float CameraTargetPitch;

    //他、プレイヤー制御用のスクリプトと参照
    private PlayerControl playerControl;


    /// <summary>
    /// Set for the whole Down coroutine so that only one is started per knock-out.
    /// </summary>
    private bool Downing = false;
    public float DefaultDowningTime { get; } = 10f;

    public bool StartWait { get; private set; }
    public bool GameEnd { get; private set; }

    [SerializeField]
    private AudioSource KnockoutSE;

    //ゲーム開始時は呼び出し
    private void Awake()
    {
        //メインカメラ取得
        maincamera = GameObject.FindWithTag("MainCamera");
        CameraTarget = GameObject.FindWithTag("CinemachineTarget");

        //Animatorコンポーネント
        animator = GetComponent<Animator>();
        animator.fireEvents = false;


        charactercontroller = GetComponent<CharacterController>();


        GameObject PlayerInput_obj = GameObject.FindGameObjectWithTag("PlayerInputobj");

        //子オブジェクトのコンポーネントを持ってくる
        playerInput = PlayerInput_obj.GetComponent<PlayerInput>();
        inputevents = PlayerInput_obj.GetComponent<PlayerGetInputEvents>();

        //他、制御用のスクリプトを持ってくる
        playerControl = GetComponent<PlayerControl>();
        
    }

    //最初のフレーム最初の一回だけ呼ばれる
    private void Start()
    {
        //ジャンプの移動ベクトルをゼロにする
        MoveVelocity = Vector3.zero;
        Jumping = false;
        Attacking = false;

        //カメラの回転用。回転値をプレイヤーの始点のものに設定する
        CameraTargetYaw = CameraTarget.transform.rotation.eulerAngles.y;

        Downing = false;
        StartWait = true;
        GameEnd = false;
    }

    //定常フレームごとに呼ばれる
    private void Update()
    {
        if(!GameEnd)
        {
            if(!playerControl.GetKnockOut())
            {
                Jump();

                Move();

                Attack();
            }
            else
            {
                if(!Downing)
                {
                    StartCoroutine(Down());
                }
            }     
        }   
    }

    public IEnumerator GameStartWait(float waitseconds)
    {
        yield return new WaitForSeconds(waitseconds);
        StartWait = false;
    }

    private void Jump()
    {
        //ジャンプ（MoveVelocity.y変更）
        MoveVelocity.y += Physics.gravity.y * Time.deltaTime;

        Debug.Log("GroundCheck:" + GroundCheck().ToString());

        if(!GroundCheck())//空中処理
        {
            // Clears the stored jump input while airborne, so a held press does not jump again on
            // landing until a new performed callback arrives.
            inputevents.jump = false;//入力イベントの時点でジャンプの入力を無効化
            animator.SetBool(FreeFallHash, true);
            
            //終端速度チェック
            if (MoveVelocity.y < -9.8f)
            {
                MoveVelocity.y = -9.8f;
            }
        }
        else//地上処理
        {

            //接地していて一定以上の降下速度の時の補正
            if(MoveVelocity.y < -2f)
            {
                MoveVelocity.y = -2f;
            }

            animator.SetBool(FreeFallHash, false);

            // A jump needs ground contact, the start wait to be over and the previous 1 s jump
            // window to have ended.
            if (inputevents.jump && !StartWait &&!Jumping)
            {
                JumpingVelocityControl();

                StartCoroutine(JumpTimeControl());
            }
        }

        animator.SetBool(GroundedHash, GroundCheck());
    }

    //ジャンプする際の速度を決める
    private void JumpingVelocityControl()
    {
        // Uses v = sqrt(2gh); with JumpHeight 1.2 and gravity -9.81, the upward speed is
        // sqrt(23.544), about 4.85.
        MoveVelocity.y = Mathf.Sqrt(JumpHeight * -2f * Physics.gravity.y);
    }

    //ジャンプしている間のアニメーションの時間を管理
    private IEnumerator JumpTimeControl()
    {

        Jumping = true;
        animator.SetBool(JumpHash, true);

        yield return new WaitForSeconds(1f);

        Jumping = false;
        animator.SetBool(JumpHash, false);
    }

    //地上チェック
    private bool GroundCheck()
    {



        // GroundCheckPositionOffset is added in world space, so it does not rotate with the
        // character.
        return Physics.CheckSphere(transform.position + GroundCheckPositionOffset, GroundCheckRadius, GroundLayer.value, QueryTriggerInteraction.Ignore);

    }

    //移動処理
    private void Move()
    {

        float speedresult;

        if (inputevents.sprint)//走りフラグが有効
        {
            speedresult = SprintSpeed;
        }
        else
        {
            speedresult = MoveSpeed;
        }

        //入力がない場合は速度はゼロ
        //プレイヤー初動可能になるまで速度はゼロ
        //攻撃中動けない
        if (inputevents.move == Vector2.zero || StartWait || Attacking)
        {
            // With no input, during the start wait, or while attacking, the target speed is 0.
            speedresult = 0;
        }
        

        //現在の速度
        float NowMoveSpeed = new Vector3(charactercontroller.velocity.x, 0.0f, charactercontroller.velocity.z).magnitude;


        //もし現在の速度と目標速度がある程度離れていたら
        if (NowMoveSpeed < speedresult - 0.1f || NowMoveSpeed > speedresult + 0.1f)
        {
            NowSpeed = Mathf.Lerp(NowMoveSpeed, speedresult * inputevents.move.magnitude, Time.deltaTime * SpeedChangeRate);
            // Rounds to three decimals; for example, 0.40004 becomes 0.4.
            NowSpeed = Mathf.Round(NowSpeed * 1000f) / 1000f;//上の計算で発生したゴミを排除する
        }
        else
        {
            NowSpeed = speedresult;
        }

        //最終的なスピード値としてアニメーションにもセットする
        AnimationBlend = Mathf.Lerp(AnimationBlend, NowSpeed, Time.deltaTime * SpeedChangeRate);

        //ほぼ停止している場合は、ブレンド変数も0にする
        if (AnimationBlend < 0.01f)
        {
            // Below 0.01 the blend snaps to 0, because the lerp alone only approaches zero.
            AnimationBlend = 0;
        }


        //移動角度を求める
        Vector3 inputdir = new Vector3(inputevents.move.x, 0.0f, inputevents.move.y).normalized;


        //移動入力が行われた場合キャラクターを回転させる（移動入力がなければ回転させない）
        if (inputevents.move != Vector2.zero)
        {
            //いわゆる移動方向である
            NowRotation = Mathf.Atan2(inputdir.x, inputdir.z) * Mathf.Rad2Deg + maincamera.transform.eulerAngles.y;

            //強制的に移動方向を向く。ｙで固定することで、横倒しにならないようにする
            float rotation = Mathf.SmoothDampAngle(transform.eulerAngles.y, NowRotation, ref smoothdampref, RotationSmoothTime);
            transform.rotation = Quaternion.Euler(0.0f, rotation, 0.0f);
        }

        //移動ベクトルを求める
        Vector3 movedirection = Quaternion.Euler(0.0f, NowRotation, 0.0f) * Vector3.forward;

        //移動とベクトル（ジャンプ）処理
        charactercontroller.Move(movedirection.normalized * (NowSpeed * Time.deltaTime) + new Vector3(0.0f, MoveVelocity.y, 0.0f) * Time.deltaTime);

        //animatorに移動した値を送る
        animator.SetFloat(SpeedHash, AnimationBlend);
        animator.SetFloat(MotionSpeedHash, 1);
    }

    private void Attack()
    {
        if(GroundCheck() && inputevents.attack && !StartWait &&!Attacking)
        {
            animator.SetTrigger(AttackHash);

            StartCoroutine(AttackTimeControl());
        }
    }

    private IEnumerator AttackTimeControl()
    {
        Attacking = true;
        
        yield return new WaitForSeconds(1f);

        Attacking = false;
    }

    public bool GetAttacking()
    {
        return Attacking;
    }

    //カメラ関係
    private void LateUpdate()
    {
        CameraRotation();
    }

    private void CameraRotation()
    {
        if (inputevents.look.sqrMagnitude > 0.01f)
        {
            float deltatimemultiplier = 0.0f;
            // Mouse deltas are already per frame and are used as is; other schemes give rates that
            // are scaled by deltaTime. The string must match the scheme name in the PlayerInput
            // asset.
            if(playerInput.currentControlScheme == "KeyboardMouse")
            {
                deltatimemultiplier = 1.0f;
            }
            else
            {
                deltatimemultiplier = Time.deltaTime;
            }

            CameraTargetYaw += inputevents.look.x * deltatimemultiplier;
            CameraTargetPitch += inputevents.look.y * deltatimemultiplier;
        }

        //値の制限
        if (CameraTargetYaw > 360f)
        {
            CameraTargetYaw -= 360f;
        }
        if (CameraTargetYaw < -360f)
        {
            CameraTargetYaw += 360f;
        }
        if (CameraTargetPitch > 360f)
        {
            CameraTargetPitch -= 360f;
        }
        if (CameraTargetPitch < -360f)
        {
            CameraTargetPitch += 360f;
        }

        CameraTargetYaw = Mathf.Clamp(CameraTargetYaw, float.MinValue, float.MaxValue);
        CameraTargetPitch = Mathf.Clamp(CameraTargetPitch, -30f, 70f);
        CameraTarget.transform.rotation = Quaternion.Euler(CameraTargetPitch, CameraTargetYaw, 0.0f);
    }

    //ゲーム終了時の挙動
    public void GameEndAction()
    {
        GameEnd = true;

        animator.SetTrigger(KnockOutHash);
        PlaySE_Knockout();
    }

    private IEnumerator Down()
    {
        Downing = true;
        animator.SetTrigger(KnockOutHash);
        PlaySE_Knockout();

        // With the default 10 s, this means 8 s lying down and 2 s of respawn, matching the wait
        // in PlayerControl.Respawn.
        yield return new WaitForSeconds(DefaultDowningTime - 2f);

        if (GameEnd)
        {
            // If the game ended during the wait, Downing stays true and no respawn animation
            // plays.
            yield break;
        }
        else
        {
            animator.SetTrigger(RespawnHash);
            yield return new WaitForSeconds(2f);
            Downing = false;
        }
        
    }

    private void PlaySE_Knockout()
    {
        KnockoutSE.Play();
    }
}
