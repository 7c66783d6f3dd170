/*
 * Shows the player's current score every frame, retrying the PlayerControl lookup until the
 * component is found.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class ScoreText : MonoBehaviour
{
    [SerializeField]GameObject Player;

    PlayerControl playerControl;

    TextMeshProUGUI textMesh;
    private void Awake()
    {
        textMesh = GetComponent<TextMeshProUGUI>();
        playerControl = Player.GetComponent<PlayerControl>();
    }
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (playerControl == null)
        {
            playerControl = Player.GetComponent<PlayerControl>();
        }

        if (playerControl != null) 
        {
            // The placeholder {000} is just index 0 with no format, so a score of 7 shows as
            // SCORE:7.
            textMesh.text =
                string.Format("SCORE:{000}", playerControl.scorecalc.Score);
        }
    }
}
