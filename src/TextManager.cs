/*
 * Collects the text components of its direct children and hides the result texts at start. Once
 * GameManager reports the End state, it hides the in-game score and timer texts and shows the
 * result texts, exactly once.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TextManager : MonoBehaviour
{
    //テキストのリスト
    //外からはアクセス不可に設定
    public List<TextMeshProUGUI> TextMeshList { get; private set; }

    GameManager gm;
    bool GameEndProcessStart;
    private void Awake()
    {
        // Needs a scene object named GameManager; without one, Find returns null and the
        // GetComponent call throws.
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        TextMeshList = new List<TextMeshProUGUI>();

        for (int i=0;i< this.transform.childCount;i++)
        {
            // Only direct children are scanned, and a child without TextMeshProUGUI adds a null
            // entry that later loops skip.
            TextMeshList.Add(transform.GetChild(i).GetComponent<TextMeshProUGUI>());
        }
    }

    void Start()
    {

        GameEndProcessStart = false;

        //リザルト用のテキストは非表示に
        for(int i= 0; i < TextMeshList.Count;i++)
        {
            if(TextMeshList[i] != null && TextMeshList[i].GetComponent<HighScoreText>() != null)
            {
                // Result texts start hidden so they only appear when GameEndProcess runs.
                TextUnActivate(TextMeshList[i].GetComponent<HighScoreText>().gameObject);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The End state stays set across frames, so GameEndProcessStart is what limits the swap to
        // a single run.
        if(gm.state == GameManager.GameState.End && !GameEndProcessStart)
        {
            GameEndProcessStart = true;
            GameEndProcess();
        }
        
    }

    void TextActivate(GameObject targetobj)
    {
        targetobj.SetActive(true);
    }

    void TextUnActivate(GameObject targetobj)
    {
        targetobj.SetActive(false);
    }

    void GameEndProcess()
    {
        //リザルト時に隠すテキストは隠し、リザルト用のテキストを表示する処理
        for (int i = 0; i < TextMeshList.Count; i++)
        {
            //nullのテキストだった場合は飛ばす
            if(TextMeshList[i] == null)
            {
                continue;
            }

            // Each text's role is told apart by which script sits on the same object: ScoreText
            // and TimerText are hidden, HighScoreText is shown.
            if(TextMeshList[i].GetComponent<ScoreText>() != null)
            {
                TextUnActivate(TextMeshList[i].GetComponent<ScoreText>().gameObject);
            }
            if(TextMeshList[i].GetComponent<TimerText>() != null)
            {
                TextUnActivate(TextMeshList[i].GetComponent<TimerText>().gameObject);
            }
            if (TextMeshList[i].GetComponent<HighScoreText>() != null)
            {
                TextActivate(TextMeshList[i].GetComponent<HighScoreText>().gameObject);
            }
        }
    }
}
