/*
 * Fills the rule panel with the game's premise and scoring rules, ending with a return prompt
 * worded for keyboard or gamepad. Awake builds the text once, and Update rebuilds the identical
 * text every frame. That way the last line follows a gamepad being connected or removed while the
 * panel is shown.
 */
using UnityEngine;
using TMPro;
using UnityEngine.InputSystem;

public class RuleText : MonoBehaviour
{
    TextMeshProUGUI textmesh;
    void Awake()
    {
        textmesh = gameObject.GetComponent<TextMeshProUGUI>();

        // The text tells the player to take as much damage from the hero as possible: score rises
        // with damage taken and recovers after a knockdown, while hitting filming crew or
        // equipment lowers the score.
        textmesh.text =
            string.Format
            ($"むかーしむかし、特撮では戦闘員のスーアクさんを何人も用意できなかったので、\n");

        textmesh.text +=
            string.Format
            ($"同じスーアクさんが一度やられてフレームアウトした後また襲撃することで、\n");

        textmesh.text +=
            string.Format
            ($"戦闘員が無限湧きしているように見せていたそうな……\n\n");

        textmesh.text +=
            string.Format
            ($"このゲームは、そんな昔の戦闘員役のスーツアクターを体験するゲームです。\n");

        textmesh.text +=
            string.Format
            ($"ヒーローからできるだけ多くのダメージを受けさり気なく出番を増やしてください。\n");

        textmesh.text +=
            string.Format
            ($"ダメージを受ければ受けるほどスコアがアップします。\n");

        textmesh.text +=
            string.Format
            ($"こちらが上手くヒーローを攻撃して、ヒーローの気を引くようにするのがポイント。\n");

        textmesh.text +=
            string.Format
            ($"もし倒れたらしばらくすると復帰します。\n\n");

        textmesh.text +=
            string.Format
            ($"ただし、撮影機材や撮影クルーに攻撃するのは厳禁！\n");
        textmesh.text +=
            string.Format
            ($"間違って機材やクルーにダメージを与えた場合は\n");
        textmesh.text +=
            string.Format
            ($"スコアが減点されますのでご注意を。\n\n");

        // The Z key or L button named here is the rule input that MenuManager uses to toggle the
        // panel closed again.
        if(Gamepad.current == null)
        {
            textmesh.text += string.Format
                ($"Zキーでタイトルへ");
        }
        else if (Gamepad.current != null)
        {
            textmesh.text += string.Format
                ($"Lボタンでタイトルへ");
        }
    }
    private void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // This copy overwrites the Awake text after one frame, so any wording change must be made
        // here as well or it will not stay on screen.
        textmesh.text =
            string.Format
            ($"むかーしむかし、特撮では戦闘員のスーアクさんを何人も用意できなかったので、\n");

        textmesh.text +=
            string.Format
            ($"同じスーアクさんが一度やられてフレームアウトした後また襲撃することで、\n");

        textmesh.text +=
            string.Format
            ($"戦闘員が無限湧きしているように見せていたそうな……\n\n");

        textmesh.text +=
            string.Format
            ($"このゲームは、そんな昔の戦闘員役のスーツアクターを体験するゲームです。\n");

        textmesh.text +=
            string.Format
            ($"ヒーローからできるだけ多くのダメージを受けさり気なく出番を増やしてください。\n");

        textmesh.text +=
            string.Format
            ($"ダメージを受ければ受けるほどスコアがアップします。\n");

        textmesh.text +=
            string.Format
            ($"こちらが上手くヒーローを攻撃して、ヒーローの気を引くようにするのがポイント。\n");

        textmesh.text +=
            string.Format
            ($"もし倒れたらしばらくすると復帰します。\n\n");

        textmesh.text +=
            string.Format
            ($"ただし、撮影機材や撮影クルーに攻撃するのは厳禁！\n");
        textmesh.text +=
            string.Format
            ($"間違って機材やクルーにダメージを与えた場合は\n");
        textmesh.text +=
            string.Format
            ($"スコアが減点されますのでご注意を。\n\n");

        // Checked every frame so the prompt matches the device currently connected.
        if (Gamepad.current == null)
        {
            textmesh.text += string.Format
                ($"Zキーでタイトルへ");
        }
        else if (Gamepad.current != null)
        {
            textmesh.text += string.Format
                ($"Lボタンでタイトルへ");
        }
    }
}
