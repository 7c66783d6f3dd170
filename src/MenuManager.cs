/*
 * Runs the title menu: it polls the input flags from MenuGetInputEvents, toggles the rule panel,
 * resets save data while the panel is open, and loads the game scene asynchronously. Awake finds
 * or creates the SaveDataManager and DeviceMonitor objects and marks them to survive scene loads.
 * Start then loads save data through that manager. When a start input arrives, LoadStart blocks
 * repeats, the BGM fade is triggered, and a coroutine feeds load progress into the slider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    [SerializeField]
    GameObject KeyGuide;
    [SerializeField]
    GameObject LoadingText;
    [SerializeField]
    GameObject LoadSlider;
    Slider slider;
    [SerializeField]
    GameObject BGM;
    BGMController bgmcontroller;
    [SerializeField]
    GameObject RulePanel;

    //セーブデータ関連
    SaveDataManager savedataManager;
    SaveData savedata;

    //デバイス監視関連
    DeviceMonitor deviceMonitor;

    //読込用フラグ
    bool LoadStart;
    //シーン非同期処理用
    AsyncOperation async;
    //入力の他クラス化
    MenuGetInputEvents inputevents;

    //ルールの説明パネルのクールタイム
    //0.5秒間はパネル開閉をしなくする。
    float rulepanelcooltime;

    //セーブデータを削除するまでのクールタイム
    float deletecooltime;
    private void Awake()
    {
        slider = LoadSlider.GetComponent<Slider>();

        LoadStart = false;

        bgmcontroller = BGM.GetComponent<BGMController>();

        inputevents = GetComponent<MenuGetInputEvents>();

        rulepanelcooltime = 0;

        // The delete cooldown starts at one second, so a delete input only counts after the rule
        // panel has been open for a full second.
        deletecooltime = 1.0f;

        //セーブデータオブジェクトを取得
        GameObject tmp = GameObject.Find("SaveDataManager");

        //もしセーブデータオブジェクトが無かったら作る
        if (tmp == null)
        {
            // Looking the object up by name first means that returning to this scene reuses the
            // persistent object instead of adding a second one.
            tmp = new GameObject("SaveDataManager");
        }

        //セーブデータオブジェクトからセーブデータ管理クラスのコンポーネントを取得
        savedataManager = tmp.GetComponent<SaveDataManager>();

        //セーブデータ管理クラスのコンポーネントが無かったら作る
        if (savedataManager == null)
        {
            // A freshly created object has no components, so the manager is attached here on first
            // run.
            savedataManager = tmp.AddComponent<SaveDataManager>();
        }

        //オブジェクトの破棄を禁止
        DontDestroyOnLoad(tmp);


        //ゲームの操作機器検出用オブジェクトを取得
        GameObject tmp2 = GameObject.Find("DeviceMonitor");

        //もしデバイス検出用オブジェクトが無かったら作る
        if (tmp2 == null)
        {
            tmp2 = new GameObject("DeviceMonitor");
        }

        //デバイス検出用オブジェクトからデバイスを監視するクラスのコンポーネントを取得
        deviceMonitor = tmp2.GetComponent<DeviceMonitor>();

        //デバイスを監視するクラスが無かったら作る
        if (deviceMonitor == null)
        {
            deviceMonitor = tmp2.AddComponent<DeviceMonitor>();
        }

        //オブジェクトの破棄を禁止
        DontDestroyOnLoad(tmp2);
    }

    //Start is called before the first frame update
    void Start()
    {
        LoadSlider.SetActive(false);
        LoadingText.SetActive(false);
        RulePanel.SetActive(false);

        //セーブデータのロード
        savedata = savedataManager.SaveDataLoad();
    }

    // Update is called once per frame
    void Update()
    {
        // A start input is ignored while the rule panel is open, and LoadStart makes the scene
        // load fire only once.
        if (inputevents.gamestart && !RulePanel.activeSelf && !LoadStart)
        {
            TextActivate();
            TextUnActivate();
            LoadStart = true;
            bgmcontroller.LoadStart = true;
            StartCoroutine(LoadNextScene());
        }

        // The 0.5 s cooldown stops a held rule input from flipping the panel open and shut every
        // frame.
        if(inputevents.rule && rulepanelcooltime <= 0)
        {
            if(RulePanel.activeSelf)
            {
                RulePanel.SetActive(false);
                rulepanelcooltime = 0.5f;
            }
            else
            {
                RulePanel.SetActive(true);
                rulepanelcooltime = 0.5f;
            }
        }

        if(rulepanelcooltime > 0)
        {
            rulepanelcooltime -= Time.deltaTime;
        }


        // The delete cooldown only counts down while the panel is visible. Leftover time carries
        // over between openings, and each reset sets it back to one second.
        if (RulePanel.activeSelf)
        {
            if (deletecooltime > 0)
            {
                deletecooltime -= Time.deltaTime;
            }

            if (inputevents.delete && deletecooltime <= 0)
            {
                savedataManager.SaveDataReset();
                deletecooltime = 1.0f;
                Debug.LogWarning("セーブデータを消去");
            }
        }
    }

    IEnumerator LoadNextScene()
    {
        Debug.Log("ゲームシーンをロード");
        // Because allowSceneActivation is left at its default, the game scene activates as soon as
        // loading finishes.
        async = SceneManager.LoadSceneAsync(NextSceneName);

        //シーン読み込みが終了するまで繰り返し
        while (!async.isDone)
        {
            // The slider appears on the first pass of the loading loop, not on the frame the start
            // input was handled.
            if(LoadSlider.activeSelf == false)
            {
                LoadSlider.SetActive(true);
            }

            //ロード進捗状況をスライダーに反映
            slider.value = async.progress;
            Debug.Log("シーンロード中");
            yield return null;
        }
    }

    private string NextSceneName = "GameScene";

    void TextUnActivate()
    {
        KeyGuide.SetActive(false);
    }

    void TextActivate()
    {
        LoadingText.SetActive(true);
    }
}
