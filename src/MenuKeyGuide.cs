/*
 * Shows the title-screen key guide, worded for keyboard or gamepad depending on whether a gamepad
 * is connected, and makes its alpha pulse along a cosine.
 */
using UnityEngine;
using TMPro;
using UnityEngine.InputSystem;

public class MenuKeyGuide : MonoBehaviour
{
    TextMeshProUGUI textMesh;
    float cosAngle;
    private void Awake()
    {
        textMesh = GetComponent<TextMeshProUGUI>();
        cosAngle = 0;
    }
    private void Start()
    {
        
    }
    private void Update()
    {
        // The text is rebuilt every frame, so the prompt switches as soon as a gamepad is plugged
        // in or removed.
        if (Gamepad.current == null)
        {
            textMesh.text =
            string.Format
            ($"Spaceキーでゲーム開始\n");

            textMesh.text += string.Format
            ($"<color=blue>");

            textMesh.text += string.Format
            ($"Zキーでルール説明");

            textMesh.text += string.Format
            ($"</color>");
        }
        else if (Gamepad.current != null)
        {
            textMesh.text =
            string.Format
            ($"Bボタンでゲーム開始\n");

            textMesh.text += string.Format
            ($"<color=blue>");

            textMesh.text += string.Format
            ($"Lボタンでルール説明");

            textMesh.text += string.Format
            ($"</color>");
        }

        // cos波みたいに明滅
        float cos = Mathf.Cos(cosAngle);
        // Maps cos from -1..1 onto alpha 0..1, so a cos of 0 gives alpha 0.5.
        textMesh.alpha = (cos / 2 + 0.5f);

        // The angle moves ten times faster while cos is negative, so the dim half passes quickly
        // and the text stays visible longer.
        if (cos < 0)
        {
            cosAngle += 0.1f;
        }
        else
        {
            cosAngle += 0.01f;
        }
    }
}
