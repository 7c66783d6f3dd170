/*
 * Takes Input System action callbacks for the title menu and stores them as public flags that
 * MenuManager polls each frame.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class MenuGetInputEvents : MonoBehaviour
{
    public bool gamestart;
    public bool rule;
    public bool delete;
    private void Start()
    {
        gamestart = false;
        rule = false;
    }


    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnGamestart(InputAction.CallbackContext action)
    {
        // Game start is set true on the canceled callback, that is, on release. Rule and delete
        // follow the performed callback instead, so those two are true while pressed.
        GamestartInput(action.canceled);
    }

    public void GamestartInput(bool gamestartState)
    {
        gamestart = gamestartState;
    }
    public void OnRule(InputAction.CallbackContext action)
    {
        RuleInput(action.performed);
    }

    public void RuleInput(bool ruleState)
    {
        rule = ruleState;
    }
    public void OnDelete(InputAction.CallbackContext action)
    {
        DeleteInput(action.performed);
    }

    public void DeleteInput(bool deleteState)
    {
        delete = deleteState;
    }
}
