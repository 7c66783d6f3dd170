/*
 * Runs one round as a Start, Playing, End state machine driven by GameTimer's countdowns and the
 * player's give-up flag. Awake gathers the player, main enemy and the direct children of the enemy
 * and hero groups into one list. It also finds or creates the SaveDataManager and DeviceMonitor
 * objects that outlive scene loads. Start loads the ten saved scores and starts each character's
 * start-wait coroutine. Update then advances the state, calls the end actions once, saves a
 * re-ranked score table once, and waits for game-end input before loading the menu scene
 * asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    [SerializeField]
    private GameObject gameTimerobj;
    private GameTimer gameTimer;

    //キャラクター管理関係
    [SerializeField]
    private GameObject player = null;
    [SerializeField]
    private GameObject otherenemies = null;
    [SerializeField]
    private GameObject mainenemy = null;
    [SerializeField]
    private GameObject heros = null;

    public enum GameState
    {
        Start,
        Playing,
        End
    }
    public GameState state { get; private set; }

    public bool StartWait { get; private set; }
    public bool GameEnd { get; private set; }
    public float GameStartCoolTime;
    public float GameEndCoolTime;
    /// <summary>
    /// Holds the player, then the main enemy, then the other enemies, then the heroes; Awake fills
    /// it, and Start and Update rely on it.
    /// </summary>
    private List<GameObject> characters;
    /// <summary>
    /// Keeps the end actions to a single run, since the Playing branch repeats every frame until
    /// the state becomes End.
    /// </summary>
    private bool gameendactstart;

    /// <summary>
    /// Set once the game-end input is seen; it ends GameEndTiming's polling loop so the scene load
    /// starts only once.
    /// </summary>
    bool SceneLoadStart;
    private AsyncOperation async;   //シーンのロード状態

    /// <summary>
    /// These two flags make the End branch save and start the end coroutine once, though Update
    /// re-enters it every frame.
    /// </summary>
    bool GameEndCoroutineStart;
    bool DataSaved;

    GMGetInputEvents inputevents;

    PlayerGiveUp playergiveup;

    //セーブデータ管理変数
    public SaveDataManager savedataManager { get; private set; }
    public SaveData savedata { get; private set; }
    int PlayerScore;
    /// <summary>
    /// Eleven slots: the ten saved scores plus this round's score, so the new score can be ranked
    /// in among them.
    /// </summary>
    int[] score;
    DeviceMonitor deviceMonitor;

    //DEBUG
    public bool DEBUG_NEWSCORE_ISENABLE;
    public int DEBUG_NEWSCORE;
    string NextSceneName = "MenuScene";
    bool DEBUG_GAMEENDINPUTED = false;
    [SerializeField]
    bool DEBUG_SCORESAVE_DISINABLED;
    [SerializeField]
    bool DEBUG_WHENSTART_SCORERESET;

    private void Awake()
    {
        //管理するオブジェクトのロード
        {
            characters = new List<GameObject>();
            characters.Add(player);
            characters.Add(mainenemy);

            // Only direct children are added; deeper descendants of these group objects are not
            // managed.
            for (int i = 0; i < otherenemies.transform.childCount; i++)
            {
                characters.Add(otherenemies.transform.GetChild(i).gameObject);
            }
            for (int i = 0; i < heros.transform.childCount; i++)
            {
                characters.Add(heros.transform.GetChild(i).gameObject);
            }
        }
        gameTimer = gameTimerobj.GetComponent<GameTimer>();

        state = GameState.Start;

        //入力関係のロード
        {
            // Found by tag, the same tag InputMapManager uses to reach the PlayerInput.
            GameObject InputEventsobj = GameObject.FindGameObjectWithTag("PlayerInputobj");
            inputevents = InputEventsobj.GetComponent<GMGetInputEvents>();
        }
        gameendactstart = false;

        //プレイヤー関連
        playergiveup = player.GetComponent<PlayerGiveUp>();
        DEBUG_GAMEENDINPUTED = false;


        //ロードしたシーンから一定のゲームオブジェクトを永続化する
        {
            //↓セーブデータ関連
            //スコアの永続化
            GameObject targetgameobj = GameObject.Find("SaveDataManager");
            // Looked up by name first, so an object kept alive from an earlier scene is reused
            // instead of being duplicated on each load.
            if (targetgameobj == null)
            {
                targetgameobj = new GameObject("SaveDataManager");
            }

            savedataManager = targetgameobj.GetComponent<SaveDataManager>();
            if(savedataManager == null)
            {
                savedataManager = targetgameobj.AddComponent<SaveDataManager>();
            }
            // Keeps the object when LoadSceneAsync replaces this scene.
            DontDestroyOnLoad(targetgameobj);

            //デバイスの状態を永続化する
            targetgameobj = GameObject.Find("DeviceMonitor");
            if(targetgameobj == null)
            {
                targetgameobj = new GameObject("DeviceMonitor");
            }
            deviceMonitor = targetgameobj.GetComponent<DeviceMonitor>();
            if (deviceMonitor == null)
            {
                deviceMonitor = targetgameobj.AddComponent<DeviceMonitor>();
            }
            DontDestroyOnLoad(targetgameobj);
        }
    }
    void Start()
    {
        StartWait = true;
        GameEnd = false;
        SceneLoadStart = false;
        GameEndCoroutineStart = false;
        DataSaved = false;

        score = new int[11];

        // The reset runs before the load, so the load returns whatever the reset left.
        if (DEBUG_WHENSTART_SCORERESET)
        {
            savedataManager.SaveDataReset();
        }
        savedata = savedataManager.SaveDataLoad();
        // Index 10 stays 0 until DataSave fills it; savedata.Score must hold at least ten entries.
        for(int i = 0; i < 10; ++i)
        {
            score[i] = savedata.Score[i];
        }

        //オブジェクトたちのゲーム開始待機を呼び出す
        for (int i = 0; i < characters.Count; i++)
        {
            IGameStartWait tIGameStartWait = characters[i].GetComponent<IGameStartWait>();
            if (tIGameStartWait != null)
            {
                // The coroutines run on this GameManager, and each gets the same
                // GameStartCoolTime.
                StartCoroutine(tIGameStartWait.GameStartWait(GameStartCoolTime));
            }
        }
    }

    void Update()
    {
        switch (state)
        {
            case GameState.Start:
                // The start wait ends only once the countdown goes below zero, not when it reaches
                // zero.
                if (gameTimer.GetNowStartCoolTime() < 0)
                {
                    StartWait = false;
                    state = GameState.Playing;
                }
                break;

            case GameState.Playing:
                // The round ends when the time limit goes negative or the player has given up.
                if(gameTimer.GetNowTimeLimit() < 0 || playergiveup.GiveUpped)
                {
                    if (gameendactstart == false)
                    {
                        gameendactstart = true;
                        GameEnd = true;

                        //終了シーン移行前にオブジェクトの挙動が必要な場合に対応
                        for (int i = 0; i < characters.Count; i++)
                        {
                            IGameEndActions tIGameEndActions = characters[i].GetComponent<IGameEndActions>();
                            if (tIGameEndActions != null)
                            {
                                tIGameEndActions.GameEndAction();
                            }
                        }
                    }
                    
                    // After time runs out, GameTimer counts down the end cool time before End; a
                    // give-up skips that wait.
                    if(gameTimer.GetNowEndCoolTime() < 0 || playergiveup.GiveUpped)
                    {
                        state = GameState.End;
                    }
                }
                break;

            case GameState.End:

                //スコアデータの保存
                if (!DataSaved)
                {
                    // Set before the debug check, so turning saving off still stops any later save
                    // attempt.
                    DataSaved = true;
                    if (!DEBUG_SCORESAVE_DISINABLED)
                    {
                        DataSave();
                    }
                }
                if(GameEndCoroutineStart == false)
                {
                    GameEndCoroutineStart = true;
                    StartCoroutine(GameEndTiming());
                }
                break;


            default:
                break;
        }
    }

    /// <summary>
    /// Yields every frame, logging, until the asynchronous load of NextSceneName completes.
    /// </summary>
    IEnumerator LoadNextScene()
    {
        //メニューシーンをロードする
        Debug.Log("メニューシーンをロード");
        async = SceneManager.LoadSceneAsync(NextSceneName);

        while (!async.isDone)
        {
            Debug.Log("シーンロード中");
            yield return null;
        }
    }

    IEnumerator GameEndTiming()
    {
        // Expects at least one LifeGuageControl below this object and hides the first one found.
        LifeGuageControl[] LGC = GetComponentsInChildren<LifeGuageControl>();

        //ライフゲージを更新させない
        LGC[0].gameObject.SetActive(false);

        // Polls the input flag each frame; the menu load starts only after the game-end input
        // arrives.
        while (!SceneLoadStart)
        {
            if (inputevents.gameend)
            {
                DEBUG_GAMEENDINPUTED = true;

                SceneLoadStart = true;

                //ここでシーン移行
                StartCoroutine(LoadNextScene());
                yield break;
            }
            yield return null;
        }


    }

    /// <summary>
    /// The new score comes from the debug value or from the player's PlayerScoreCalculator, then it
    /// is ranked against the ten saved scores.
    /// </summary>
    void DataSave()
    {
        if (DEBUG_NEWSCORE_ISENABLE)
        {
            PlayerScore = DEBUG_NEWSCORE;
        }
        else
        {
            PlayerScoreCalculator tPlayerScoreCalculator = player.GetComponentInChildren<PlayerScoreCalculator>();

            PlayerScore = tPlayerScoreCalculator.Score;
        }

        // Re-copies from savedata rather than reusing the copy made in Start.
        for(int i = 0; i < 10; i++)
        {
            score[i] = savedata.Score[i];
        }
        score[10] = PlayerScore;


        // Exchange sort, highest first. After pass i, index i holds the largest of i..10. For
        // example, saved 100,90,…,10 plus a new 65 becomes 100,90,80,70,65,60,50,40,30,20,10.
        for (int i = 0; i < 11; i++)
        {
            for(int j = i + 1; j < 11; j++)
            {
                if (score[i] < score[j])
                {
                    int t = score[i];
                    score[i] = score[j];
                    score[j] = t;
                }
            }
        }

        //savedataに反映、保存
        savedataManager.SaveDataSave(score);
    }

    /// <summary>
    /// Returns the saved order before DataSave runs and the re-sorted eleven entries after it;
    /// index must be 0 to 10.
    /// </summary>
    public int GetNowScore(int index)
    {
        return score[index];
    }
}
