/*
 * Builds a ten-row high-score table in a TextMeshPro label once the GameManager reports the End
 * state. Awake caches the manager and the label. Update polls the state every frame, and the
 * settext flag lets SetHighScoreText run just once. Scores come either from PlayerPrefs defaults
 * or from gm.GetNowScore. The row whose score equals the player's current score is wrapped in a
 * colour tag.
 */
using TMPro;
using UnityEngine;

//スコア確認テキスト
public class HighScoreText : MonoBehaviour
{
    private GameManager gm;
    private int PlayerScore;

    private TextMeshProUGUI textMesh;

    /// <summary>
    /// Guards SetHighScoreText so the table is appended only once; without it every End-state frame
    /// would add another copy to the text.
    /// </summary>
    private bool settext;

    [SerializeField]
    private bool DEBUG_USEDEFAULTSCORE;

    //ゲーム開始時は呼び出し
    private void Awake()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        textMesh = GetComponent<TextMeshProUGUI>();
    }

    void Start()
    {
        gameObject.SetActive(false);

        textMesh.text = string.Format("");

        settext = false;
    }

    void Update()
    {
        if(gm.state == GameManager.GameState.End)
        {
            if(!settext)
            {
                SetHighScoreText();
            }        
        }
    }

    //ハイスコアの一覧を表示する
    private void SetHighScoreText()
    {
        settext = true;

        //スコア階層クラス。結構大きいのでインスタンス直っていかず
        scoredata[] result = new scoredata[10];

        for(int i = 0; i < 10; i++)
        {
            result[i] = new scoredata();

            if(DEBUG_USEDEFAULTSCORE)
            {
                // The key is the rank followed by "th", such as "1th"; the fallback is (10 - i) *
                // 10, so rank 1 defaults to 100 and rank 10 to 10.
                result[i].score = PlayerPrefs.GetInt((i + 1).ToString() + string.Format("th"), (10 - i) * 10);
                result[i].nowscore = false;
            }
            else
            {
                result[i].score = gm.GetNowScore(i);
                result[i].nowscore = false;
            }
        }

        if(gm.DEBUG_NEWSCORE_ISENABLE)
        {
            PlayerScore = gm.DEBUG_NEWSCORE;
        }
        else
        {
            PlayerScoreCalculator PlayerScoreCalc = GameObject.Find("Player").GetComponentInChildren<PlayerScoreCalculator>();
            PlayerScore = PlayerScoreCalc.Score;
        }
        for(int i = 0; i < 10; i++)
        {
            if(DEBUG_USEDEFAULTSCORE)
            {
                // In default-score mode the sixth row is always marked, whatever the player
                // scored.
                result[5].nowscore = true;
                break;
            }

            // Only the first row whose score equals the player's is marked; if no row matches,
            // none is highlighted.
            if(result[i].score == PlayerScore)
            {
                result[i].nowscore = true;
                break;
            }
        }


        textMesh.fontSize = 60;
        textMesh.text += "Highscore    \n";

        for(int i = 0; i < 10; i++)
        {
            if(result[i].nowscore)
            {
                textMesh.text += string.Format("<color=#0000ffff>");
            }

            // Zero-pads both numbers; for example, rank 3 with score 45 becomes "03 : 0045".
            textMesh.text += string.Format("{0:00}", i + 1) + string.Format(" : ") + string.Format("{0:0000}\n", result[i].score);

            if(result[i].nowscore)
            {
                textMesh.text += string.Format("</color>");
            }
        }

    }

    private class scoredata
    {
        public int score;
        public bool nowscore;
    }
}
