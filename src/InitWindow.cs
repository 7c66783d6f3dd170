/*
 * Sets a 960x540 windowed resolution once when the game starts, through a runtime-initialize hook.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitWindow
{
    //ゲーム開始したときにスクリーンのサイズを設定する。
    [RuntimeInitializeOnLoadMethod]
    static void WindowInitialize()
    {
        //ゲーム開始したときにスクリーンのサイズを960x540に設定する。
        Screen.SetResolution(960, 540, false);
    }
}
