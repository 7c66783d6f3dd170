/*
 * Sets GiveUpped once the give-up input is held after the game timer's start countdown has gone
 * below zero. The flag is never cleared in this code, so other scripts can poll it. Input comes
 * from the PlayerGetInputEvents on the object tagged PlayerInputobj, found in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerGiveUp : MonoBehaviour
{
    //ギブアップコマンド受領スクリプト
    private PlayerGetInputEvents inputevents;

    //ゲームタイマー
    [SerializeField]
    private GameObject gametimerobj;

    private GameTimer gametimer;

    public bool GiveUpped { get; private set; }//ギブアップされたらtrue

    //ゲーム開始時は呼び出し
    private void Awake()
    {
        gametimer = gametimerobj.GetComponent<GameTimer>();
    }

    //最初のフレーム最初の一回だけ呼ばれる
    private void Start()
    {
        GiveUpped = false;
        GameObject PlayerInput_obj = GameObject.FindGameObjectWithTag("PlayerInputobj");
        inputevents = PlayerInput_obj.GetComponent<PlayerGetInputEvents>();
    }

    //定常フレームごとに呼ばれる
    private void Update()
    {
        GiveUp();
    }

    //ギブアップさせる
    private void GiveUp()
    {
        // A countdown value of exactly 0 does not yet count as started.
        if(gametimer.GetNowStartCoolTime() < 0f )//ゲーム開始済みかつ
        {
            if(inputevents.giveup)//ギブアップ宣言がされたらギブアップ
            {
                GiveUpped = true;
            }
        }
    }
}
