/*
 * Sets the public gameend flag from the game-end input callback, true only when the action reports
 * canceled; GameManager polls it.
 */
using UnityEngine;
using UnityEngine.InputSystem;


public class GMGetInputEvents : MonoBehaviour
{
    public bool gameend;
    void Start()
    {
        gameend = false;
    }

    void Update()
    {

    }

    public void OnGameend(InputAction.CallbackContext context)
    {
        InputGameend(context.canceled);
    }

    public void InputGameend(bool gameendState)
    {
        gameend = gameendState;
    }
}
