/*
 * Counts down GameTimer's pre-game cooldown in whole seconds, then hides its own object once the
 * cooldown reaches zero.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class StartCountDownText : MonoBehaviour
{
    //タイマーオブジェクト
    [SerializeField] GameObject Timerobj;
    //時間経過管理クラス
    GameTimer gameTimer;

    //表示するテキスト
    TextMeshProUGUI textMesh;
    private void Awake()
    {
        textMesh = GetComponent<TextMeshProUGUI>();

        gameTimer = Timerobj.GetComponent<GameTimer>();
    }
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        if (gameTimer.GetNowStartCoolTime() > 0)
        {
            // Ceil rounds up, so 2.3 seconds left shows 3, and the last number shown is 1, not 0.
            textMesh.text = string.Format($"ゲーム開始まで{(int)Mathf.Ceil(gameTimer.GetNowStartCoolTime())}");

        }
        else
        {
            // Deactivating the object also stops this Update, so the text does not come back by
            // itself.
            gameObject.SetActive(false);
        }
    }
}
