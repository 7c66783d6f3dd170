/*
 * Counts down three phases in sequence, one each frame: the start wait, the stage time limit, then
 * the end wait. It copies both wait lengths from GameManager in Start, and GameManager polls the
 * getters to switch its states.
 */
using UnityEngine;

public class GameTimer : MonoBehaviour
{
    private GameManager gm;
    [SerializeField] private float StageTimeLimit;
    private float GameStartCoolTime;
    private float GameEndCoolTime;

    //DEBUG
    [SerializeField]
    bool DEBUG_TIMESTOP;
    [SerializeField]
    bool DEBUG_GAMEONESECEND;
    [SerializeField]
    bool DEBUG_NOGAMESTARTWAIT;

    void Awake()
    {
        // Depends on an object named exactly "GameManager" being present.
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        DEBUG_TIMESTOP = false;

    }
    void Start()
    {
        GameStartCoolTime = gm.GameStartCoolTime;
        GameEndCoolTime = gm.GameEndCoolTime;
        if (DEBUG_GAMEONESECEND)
        {
            StageTimeLimit = 1f;
        }
        // A 0.1 second start wait makes play begin almost at once.
        if (DEBUG_NOGAMESTARTWAIT)
        {
            GameStartCoolTime = 0.1f;
        }
        
    }

    void Update()
    {
        // For example, with a start wait of 3 and a limit of 60, the first 3 seconds drain only
        // the start wait. The next 60 drain the limit, and only after that does the end wait count
        // down.
        if (GameStartCoolTime < 0)
        {
            if (StageTimeLimit > 0)
            {
                if (!DEBUG_TIMESTOP)
                {
                    StageTimeLimit -= Time.deltaTime;
                }
            }
            else
            {
                GameEndCoolTime -= Time.deltaTime;
            }
        }
        else
        {
            
            GameStartCoolTime -= Time.deltaTime;
        }
    }

    //ゲームの残り時間
    public float GetNowTimeLimit()
    {
        return StageTimeLimit;
    }
    //ゲーム開始までの時間
    public float GetNowStartCoolTime()
    {
        return GameStartCoolTime;
    }
    //ゲーム終了までの時間
    public float GetNowEndCoolTime()
    {
        return GameEndCoolTime;
    }

}
