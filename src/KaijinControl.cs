/*
 * Drives an enemy through a loop of waiting, attacking and moving between patrol markers on a
 * NavMesh. Start builds the marker and hero lists and picks the nearest hero. Update runs the
 * handler for the current state each frame until GameEndAction sets GameEnd. Wait switches to
 * Attack once the target is within 10 units and the start delay has ended. Attack fires about once
 * a second until it has fired 10 times or the target is beyond 10 units, then sets the next
 * marker. Move then ramps up speed and returns to Wait on arrival.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class KaijinControl : MonoBehaviour, IDamage, IGameEndActions, IGameStartWait
{
	public enum KaijinState
	{
		Attack,
		Wait,
		Move
	}

	private readonly int	SpeedHash		= Animator.StringToHash("MoveSpeed");
	private readonly int	SingleShotHash	= Animator.StringToHash("SingleShot");
	private readonly int	BurstShotHash	= Animator.StringToHash("BurstShot");
	private readonly int	AutoShotHash	= Animator.StringToHash("AutoShot");
	private readonly int	ReloadHash		= Animator.StringToHash("BulletCount");
	private readonly int	EndHash			= Animator.StringToHash("GameEnd");

	private int					MarkerIndex;
	[SerializeField] GameObject	Markers;
	List<GameObject>			MarkerList;
	NavMeshAgent				navMeshAgent;
	Animator					animator;
	int							AttackCount;		
	float						AttackWaitTime;		// 待機時間
	float						MoveWaitTime;		// 走り出しの待機時間

	[SerializeField] AudioSource	AttackSE;
	[SerializeField] AudioSource	HitSE;

	[SerializeField]	GameObject	Heros;
	List<GameObject>	HeroList;
	GameObject			Target;

	bool StartWait;

	bool GameEnd;

	void Awake()
	{
		navMeshAgent	= GetComponent<NavMeshAgent>();
		animator		= GetComponent<Animator>();
		Target			= null;

		HitSE.volume	= 0.25f;
		AttackSE.volume = 0.50f;
	}

	void Start()
	{
		// マーカーのリスト
		MarkerList = new List<GameObject>();
		// Children are looked up by the names Marker_0 to Marker_(count-1), so the names, not the
		// child order, set the patrol order.
		for (int i=0; i<Markers.transform.childCount; i++)
		{
			string name = "Marker_" + i;
			MarkerList.Add(Markers.transform.Find(name).gameObject);
		}

		// ヒーローリスト
		HeroList = new List<GameObject>();
		for (int i=0; i<Heros.transform.childCount; i++)
		{
			HeroList.Add(Heros.transform.GetChild(i).gameObject);
		}

		AttackCount		= 0;
		AttackWaitTime	= 0;
		MoveWaitTime	= 0;

		// ゲーム開始待機フラグ
		StartWait = true;

		// ゲーム終了フラグ
		GameEnd = false;

		// 状態は最初待機
		state = KaijinState.Wait;

		// Picks a first target so that Wait has a distance to check before any attack.
		SetTarget();
	}

	void Update()
	{
		if (GameEnd)
			return;

		switch (state)
		{
		case KaijinState.Attack :
			Attack();
			break;
		case KaijinState.Wait :
			Wait();
			break;
		case KaijinState.Move :
			Move();
			break;
		}
	}

	// ゲーム開始時の待機
	public IEnumerator GameStartWait(float waitseconds)
	{
		// StartWait stays true until the caller's coroutine has waited waitseconds, and until then
		// Wait never switches to Attack.
		yield return new WaitForSeconds(waitseconds);
		StartWait = false;	// フラグオフで
	}

	/**************************************************/
	/* 待機                                           */
	/**************************************************/
	void Wait()
	{
		// ターゲットが近づいたら攻撃開始
		if ((Vector3.Distance(transform.position, Target.transform.position) < 10) && !StartWait)
		{
			// Target is not re-chosen while waiting; it is the hero picked by the last SetTarget
			// call.
			state = KaijinState.Attack;
		}
	}

	/**************************************************/
	/* 移動                                           */
	/**************************************************/
	void Move()
	{
		// Attack sets exactly 1.0, which fails the > 1 test, so movement starts with the slow ramp
		// in the next branch.
		if (MoveWaitTime > 1)
		{
			MoveWaitTime -= Time.deltaTime;
		}
		else if (MoveWaitTime > 0)
		{
			transform.LookAt(new Vector3(navMeshAgent.destination.x,
									transform.position.y,
									navMeshAgent.destination.z));
			MoveWaitTime -= Time.deltaTime;
			// At 60 fps the one-second ramp adds about 60 × 0.011 ≈ 0.66 to a speed that
			// AttackToHero left at 0.
			navMeshAgent.speed += 0.011f;		// 走り始めはゆっくり
			animator.SetFloat(SpeedHash, navMeshAgent.speed);
		}
		else
		{
			transform.LookAt(new Vector3(navMeshAgent.destination.x,
									transform.position.y,
									navMeshAgent.destination.z));
			// After the ramp, speed grows by 0.5 per frame and reaches the cap of 5 within about
			// nine frames.
			navMeshAgent.speed += 0.5f;
			if (navMeshAgent.speed > 5)
				navMeshAgent.speed = 5;		// ５以上だめ

			animator.SetFloat(SpeedHash, navMeshAgent.speed);

			// ゴールに着いてしまったら
			if (navMeshAgent.remainingDistance < 0.1f)
			{
				// Arriving within 0.1 units stops the agent and the animation and returns to Wait.
				navMeshAgent.speed = 0;		// 移動停止
				animator.SetFloat(SpeedHash, navMeshAgent.speed);
				state = KaijinState.Wait;
			}
		}
	}

	/**************************************************/
	/* 攻撃                                           */
	/**************************************************/
	void Attack()
	{
		// With 60 fps, the value 1 set below drops under 0.1 after about 54 frames, so shots come
		// roughly every 0.9 s.
		if (AttackWaitTime < 0.1f)
		{
			// Either exit resets the shot count and leaves Attack for Move.
			if ((AttackCount >= 10) ||  
				(Vector3.Distance(transform.position, Target.transform.position) > 10))    // 10回以上攻撃を行うか
			{
				GetNextPoint();		// 次のマーカーを目的値にセット
				AttackCount = 0;
				MoveWaitTime = 1.0f;
				state = KaijinState.Move;
			}
			else
			{
				StartCoroutine(AttackToHero());		// 攻撃開始
				AttackWaitTime = 1;
			}
		}
		else
		{
			AttackWaitTime -= Time.deltaTime;
		}
	}

	// ヒーローを攻撃
	IEnumerator AttackToHero()
	{
		Debug.Log("怪人が攻撃");
		navMeshAgent.speed = 0;		// 移動停止
		animator.SetFloat(SpeedHash, navMeshAgent.speed);

		// Re-picks the nearest hero before each shot.
		SetTarget();

	// With no hero, it faces the point (0, own height, 1) in world space.
	if (Target != null)
			transform.LookAt(new Vector3(Target.transform.position.x,
										 transform.position.y,
										 Target.transform.position.z));
		else
			transform.LookAt(new Vector3(0, transform.position.y, Vector3.forward.z));

		// アニメーション開始
		animator.SetTrigger(AutoShotHash);

		PlaySE_Attack();
		AttackCount++;	// 攻撃したら加算

		yield return new WaitForSeconds(1f);
	}

	/**************************************************/
	/* 目的地のセット                                 */
	/**************************************************/
	void GetNextPoint()
	{
		// With no markers no destination is set, but Attack still switches to Move.
		if (MarkerList.Count == 0)
		{
			Debug.Log("マーカーが設定されていません。");
			return;
		}

		Transform markerTransform = MarkerList[MarkerIndex].transform;
		navMeshAgent.SetDestination(markerTransform.position);
		Debug.Log("怪人がマーカーを発見");
		// Cycles round-robin; with 3 markers the order is 0, 1, 2, 0.
		MarkerIndex = (MarkerIndex + 1) % MarkerList.Count;
	}

	// 怪人の攻撃目標を取得
	void SetTarget()
	{
		GameObject targetTmp = null;
		// A linear scan for the nearest hero; on equal distances the strict < keeps the earlier
		// hero, and an empty list leaves Target null.
		for (int i=0; i<HeroList.Count; i++)
		{
			if (targetTmp == null)				// 未設定なら一時的に設定
				targetTmp = HeroList[i];
			else
			{
				// 距離を比較
				float def = Vector3.Distance(this.transform.position, targetTmp.transform.position);
				if (Vector3.Distance(this.transform.position, HeroList[i].transform.position) < def)
				{
					targetTmp = HeroList[i];
				}
			}
		}
		Target = targetTmp;
		if (Target == null)
			Debug.Log("怪人がターゲットを見つけられない");
	}

	/**************************************************/
	/* 各種設定                                       */
	/**************************************************/

	// ゲーム終了で動いたら
	public void GameEndAction()
	{
		// Update returns early from now on, so no state handler runs again.
		GameEnd = true;
		navMeshAgent.speed = 0;
		animator.SetTrigger(EndHash);
	}

	// ダメージ受けたらやること
	public void Damage()
	{
		PlaySE_Hit();
	}

	// SE再生
	void PlaySE_Hit()
	{
		// While the hit sound is still playing, further hits do not restart it.
		if (!HitSE.isPlaying)
			HitSE.Play();
	}
	void PlaySE_Attack()
	{
		if (!AttackSE.isPlaying)
			AttackSE.Play();
	}

	public KaijinState state
	{
		// Any class can read the state, but only this class changes it.
		get;
		private set;
	}
}
