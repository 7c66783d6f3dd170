/*
 * Shows the remaining time limit from GameTimer every frame, rounded up to whole seconds and
 * clamped at zero. It retries the GameTimer lookup if the one in Awake failed.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TimerText : MonoBehaviour
{
    [SerializeField]GameObject gameTimerobj;

    GameTimer gameTimer;
    TextMeshProUGUI textMesh;

    //Awakeは一番最初に実行される初期化処理
    //コンポーネントやオブジェクトを生成して初期化する処理
    private void Awake()
    {
        textMesh = GetComponent<TextMeshProUGUI>();
        gameTimer = gameTimerobj.GetComponent<GameTimer>();
    }

    // Update is called once per frame
    void Update()
    {
        if(gameTimer == null)
        {
            gameTimer = gameTimerobj.GetComponent<GameTimer>();
        }

        if (gameTimer != null)
        {
            float displaynum = gameTimer.GetNowTimeLimit();
            // Without the clamp, -1.5 would round up to -1 and a negative limit would show.
            if (displaynum < 0)
            {
                displaynum = 0;
            }
            // {000} is just index 0 with no padding, so 12 seconds shows as TIME LIMIT:12.
            textMesh.text =
                string.Format("TIME LIMIT:{000}", (int)Mathf.Ceil(displaynum));
        }

        
    }
}
