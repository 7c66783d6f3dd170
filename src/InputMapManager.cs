/*
 * Makes the PlayerInput action maps follow GameManager's state. Both maps start disabled, "Player"
 * is enabled during Playing, and at End the player map goes off while the "GameEnd" map comes on.
 * Game-end input therefore only arrives after the round ends.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputMapManager : MonoBehaviour
{
    private GameManager gm;

    private PlayerInput playerinput;

    private InputActionMap Actionmap_player;
    private InputActionMap Actionmap_gameend;

    void Awake()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        
        GameObject InputEventsobj = GameObject.FindGameObjectWithTag("PlayerInputobj");
        playerinput = InputEventsobj.GetComponent<PlayerInput>();
        
        Actionmap_player = playerinput.actions.FindActionMap("Player");
        Actionmap_gameend = playerinput.actions.FindActionMap("GameEnd");
    }

    void Start()
    {
        // No input reaches the player during the start wait.
        Actionmap_player.Disable();
        Actionmap_gameend.Disable();
    }

    void Update()
    {
        switch (gm.state)
        {
            case GameManager.GameState.Start:
                break;

            case GameManager.GameState.Playing:
                // Checking enabled first avoids re-enabling the map every frame.
                if (!Actionmap_player.enabled)
                {
                    Actionmap_player.Enable();
                }
                break;

            case GameManager.GameState.End:
                if (Actionmap_player.enabled)
                {
                    Actionmap_player.Disable();
                }
                
                if (!Actionmap_gameend.enabled)
                {
                    Actionmap_gameend.Enable();
                }
                break;

        }
    }
}
