/*
 * Stores the latest input values for other scripts to poll. Each On… method is a PlayerInput
 * callback that reads the action and passes the value to a matching setter, which can also be
 * called directly. Vector actions keep their last read value. The button flags hold
 * action.performed, so each one becomes true on a performed callback and false on a callback in
 * any other phase.
 */
using UnityEngine;
using UnityEngine.InputSystem;


//プレイヤーの操作host関数を担うスクリプト（PlayerInputに渡した呼び出し関数はここに記録する）
public class PlayerGetInputEvents : MonoBehaviour
{
    public Vector2 move;//移動入力
    public Vector2 look;//カーソル入力（もしかするとスティックの値も渡すかも？
    public bool jump;//ジャンプ入力
    public bool sprint;//Shift入力
    public bool attack;//攻撃入力
    public bool giveup;//ギブアップ入力

    //移動時に呼ばれる関数
    public void OnMove(InputAction.CallbackContext action)
    {
        // The value is only written when a callback arrives, so it stays as last read until the
        // action reports again.
        MoveInput(action.ReadValue<Vector2>());
    }

    public void MoveInput(Vector2 moveDirection)
    {
        move = moveDirection;
    }

    //視点変更時に呼ばれる関数
    public void OnLook(InputAction.CallbackContext action)
    {
        LookInput(action.ReadValue<Vector2>());
    }

    public void LookInput(Vector2 lookDirection)
    {
        look = lookDirection;
    }   

    //ジャンプ時に呼ばれる関数
    public void OnJump(InputAction.CallbackContext action)
    {
        // A started or canceled callback writes false here, so the flag is true only from a
        // performed callback until the next callback in another phase.
        JumpInput(action.performed);//performedで指定したキーが押されているか分かる
    }

    public void JumpInput(bool jumpState)
    {
        jump = jumpState;
    }

    //Shift時に呼ばれる関数
    public void OnSprint(InputAction.CallbackContext action)
    {
        SprintInput(action.performed);//performedで指定したキーが押されているか分かる
    }

    public void SprintInput(bool sprintState)
    {
        sprint = sprintState;
    }

    //攻撃時に呼ばれる関数
    public void OnAttack(InputAction.CallbackContext action)
    {
        AttackInput(action.performed);//performedで指定したキーが押されているか分かる
    }

    public void AttackInput(bool attackState)
    {
        attack = attackState;
    }

    //ギブアップ時に呼ばれる関数
    public void OnGiveup(InputAction.CallbackContext action)
    {
        GiveupInput(action.performed);//performedで指定したキーが押されているか分かる
    }

    public void GiveupInput(bool giveupState)
    {
        giveup = giveupState;
    }

    void Start()
    {
        
    }


    void Update()
    {
        
    }
}
