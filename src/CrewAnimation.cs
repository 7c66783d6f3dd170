/*
 * Replays one animator state, named in the inspector, on a timed cycle and puts the object back in
 * its starting pose each time. Start reads the starting clip's length and stores the transform.
 * Update adds up elapsed time and plays the state again once enough time has passed since the last
 * play.
 */
using UnityEngine;

public class CrewAnimation : MonoBehaviour
{
    private int Cold1Hash	= Animator.StringToHash("Cold_Idle_01");
    private int Cold2Hash	= Animator.StringToHash("Cold_Idle_02");
    private int Cold3Hash	= Animator.StringToHash("Cold_Idle_03");
    private int Cold4Hash	= Animator.StringToHash("Cold_Idle_04");

    private int CoughingHash		= Animator.StringToHash("Coughing_Idle");

    private int Stance1Hash			= Animator.StringToHash("Idle_Stance_01");
    private int Stance2Hash			= Animator.StringToHash("Idle_Stance_02");

    private int LookAround1Hash		= Animator.StringToHash("Looking_Around_Idle_01");
    private int LookAround2Hash		= Animator.StringToHash("Looking_Around_Idle_02");
    private int LookObjectHash		= Animator.StringToHash("Looking_Around_Holding_Object_Idle");
    
    private int GreetingStanceHash	= Animator.StringToHash("Greeting_Stance");
    private int NodLeftHash			= Animator.StringToHash("Nod_Left");
    private int NodStraightHash		= Animator.StringToHash("Nod_Straight");
    private int NodRightHash			= Animator.StringToHash("Nod_Right");
    private int GreetLeftHash		= Animator.StringToHash("Greet_Left");
    private int GreetStraightHash	= Animator.StringToHash("Greet_Straight");
    private int GreetRightHash		= Animator.StringToHash("Greet_Right");

	Animator animator;
	int SetHash;
	[SerializeField] string HashName;

	int				DefaultHash;			// 待機モーション
    float			AnimationTimer;			// アニメーション再生時間計測
    float			prevAnimationTime;		// 前回のアニメーション再生時間
    float			SetAnimationClipLength;	// パラム設定したアニメーション再生時間
    float			DefaultAnimationClipLength;
	Vector3			firstPosition;
	Quaternion		firstRotation;

	void Awake()
	{
		DefaultHash = Stance1Hash;
	}

	void Start()
	{
		animator		= GetComponent<Animator>();
		// HashName is hashed once here, so changing it at runtime has no effect on which state is
		// played.
		SetHash			= Animator.StringToHash(HashName);
		AnimationTimer	= 0;
		prevAnimationTime	= 0;

		// A zero-time update makes the state info report the starting state, so its clip length
		// can be read in this same frame.
		animator.Update(0);
		DefaultAnimationClipLength  = animator.GetCurrentAnimatorStateInfo(0).length;
		// Seeding with the default length makes the first replay wait twice the default clip, e.g.
		// just over 4 s for a 2 s clip.
		SetAnimationClipLength		= DefaultAnimationClipLength;
		firstPosition = transform.position;
		firstRotation = transform.rotation;
	}

	void Update()
	{
		AnimationTimer += Time.deltaTime;
		// The wait is the default clip length plus the last played clip's length; with 2 s and 3
		// s, a play at t=10 is followed by the next once the timer passes 15.
		if ((AnimationTimer - prevAnimationTime) > (DefaultAnimationClipLength + SetAnimationClipLength))
		{
			animator.Play(SetHash);
			// Without this zero-time update the state info would still describe the previous state
			// and the stored length would be wrong.
			animator.Update(0);
			SetAnimationClipLength = animator.GetCurrentAnimatorStateInfo(0).length;
			prevAnimationTime = AnimationTimer;		// 前回の再生経過時間を保存

			// 位置とか戻す
			transform.position	= firstPosition;
			transform.rotation	= firstRotation;
	    }
	}
}
