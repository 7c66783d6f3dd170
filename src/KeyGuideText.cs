/*
 * Shows control hints in a TextMeshPro label, rewriting the text every frame. Gamepad or keyboard
 * wording is chosen by whether Gamepad.current is null. Once GameManager reaches End, the label
 * switches to the return-to-title hint in red.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

//キーのガイドのテキスト
public class KeyGuideText : MonoBehaviour
{
    private GameManager gm;

    private TextMeshProUGUI textMesh;

    //ゲーム開始時は呼び出し
    private void Awake()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        textMesh = GetComponent<TextMeshProUGUI>();
    }

   //最初のフレーム最初の一回だけ呼ばれる
    void Start()
    {

    }

    //定常フレームごとに呼ばれる
    void Update()
    {
        if(gm.state == GameManager.GameState.End)
        {
            GameEndProcess();
        }
        else if(Gamepad.current == null)
        {
            textMesh.text = "WASD：移動(+Shift:走る) 矢印キー：カメラ Space：ジャンプ J：攻撃";
        }
        else
        {
            textMesh.text = "L Stick：移動(+L Trigger:走る) R Stick：カメラ A：ジャンプ X：攻撃";
        }
    }


    private void GameEndProcess()
    {
        if(Gamepad.current == null)
        {
            textMesh.text = "Spaceキー：タイトルへ";
        }
        else
        {
            textMesh.text = "Bボタン：タイトルへ";
        }

        // Sets the label's Graphic colour to full red; this repeats every frame while the state is
        // End.
        textMesh.GetComponent<Graphic>().color = new Color(1f, 0, 0);
    }
}
