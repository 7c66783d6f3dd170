/*
 * Listener builds a one-object scene: a PlayerInput that loads the project's actions file and
 * selects the given map, with the listener script T beside it. It starts the scene, runs one frame
 * and returns the script. The tests then feed key and button events through At and read the
 * script's public fields after each event.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>The input rules of jobs 3, 5 and 9: PlayerInput with the project's asset and the script on one object.</summary>
public class InputTests : Fresh
{
    static T Listener<T>(string map) where T : MonoBehaviour
    {
        T events = null;
        Engine.RegisterScene("Input", () =>
        {
            var go = new GameObject("PlayerInput");
            var input = go.AddComponent<PlayerInput>();
            // The actions file is read from AppContext.BaseDirectory, so it must be copied next to
            // the test assembly.
            input.actions = InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameControls.inputactions")));
            input.defaultActionMap = map;
            events = go.AddComponent<T>();
        });
        Engine.Start("Input");
        Engine.Frame();
        return events;
    }

    [Fact]
    public void TitleStartsOnReleaseAndRuleFollowsTheKey()
    {
        var menu = Listener<MenuGetInputEvents>("Menu");
        At(0.1, "<Keyboard>/space", 1);
        // Gamestart stays false while space is held and turns true only when the key is released.
        Assert.False(menu.gamestart);
        At(0.2, "<Keyboard>/space", 0);
        Assert.True(menu.gamestart);
        At(0.3, "<Keyboard>/z", 1);
        // Rule follows the z key: true while it is down and false again after it is released.
        Assert.True(menu.rule);
        At(0.4, "<Keyboard>/z", 0);
        Assert.False(menu.rule);
    }

    [Fact]
    public void PlayerKeysReachTheScriptOnlyWhileTheMapIsOn()
    {
        var player = Listener<PlayerGetInputEvents>("Player");
        var input = player.GetComponent<PlayerInput>();
        At(0.1, "<Keyboard>/w", 1);
        At(0.2, "<Keyboard>/d", 1);
        // W and D together give a diagonal of length 1, so each axis is 1/√2 ≈ 0.707, which is
        // 0.71 to two places.
        Assert.Equal(0.71f, player.move.x, 2);
        Assert.Equal(0.71f, player.move.y, 2);
        Assert.Equal("KeyboardMouse", input.currentControlScheme);
        At(0.3, "<Keyboard>/space", 1);
        Assert.True(player.jump);
        At(0.4, "<Keyboard>/space", 0);
        Assert.False(player.jump);

        // Disabling the map cancels its actions, so move falls back to zero, and the space press
        // and release fed while it is off never reach the script.
        input.actions.FindActionMap("Player").Disable();
        Assert.Equal(Vector2.zero, player.move);
        At(0.5, "<Keyboard>/space", 1);
        Assert.False(player.jump);
        // The release is fed while the map is still off, so space is up again before the map is
        // re-enabled.
        At(0.6, "<Keyboard>/space", 0);

        input.actions.FindActionMap("Player").Enable();
        // After re-enabling, one gamepad south press sets jump and switches the current control
        // scheme to Gamepad.
        At(0.7, "<Gamepad>/buttonSouth", 1);
        Assert.True(player.jump);
        Assert.Equal("Gamepad", input.currentControlScheme);
        Assert.NotNull(Gamepad.current);
    }
}
