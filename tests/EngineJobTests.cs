/*
 * Each test builds a tiny scene in an Engine.RegisterScene lambda that captures the objects it
 * creates into locals, starts it with Engine.Start, then advances time with Engine.Frame or
 * Engine.RunUntil and checks the captured state. Fresh resets the engine and sends its log to the
 * inherited output writer before every test, so each test starts with no scenes and an empty log.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1, 2 (keyboard), 17 and 18 through the scripts on small scenes.</summary>
public class EngineJobTests : Fresh
{
    [Fact]
    public void StartingTheGameSetsAWindowOf960By540()
    {
        Engine.RegisterScene("Empty", () => { });
        Engine.Start("Empty");
        Assert.Equal((960, 540, false), (Screen.width, Screen.height, Screen.fullScreen));
        // The log is the writer Fresh set as Engine.Out, so its first entry is the start time
        // followed by the window size and mode.
        Assert.StartsWith("0.00 screen 960x540 windowed", output.ToString());
    }

    [Fact]
    public void AnimatedTextureShowsEachFrameInTurnAndWraps()
    {
        var frames = new[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
        Material material = null;
        Engine.RegisterScene("Screen", () =>
        {
            var screen = new GameObject("Screen");
            material = screen.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            // Engine.Set fills the component's frames member by name before the scene starts, so
            // the script sees the three textures from its first frame.
            Engine.Set(screen.AddComponent<AnimatedTexture>(), "frames", frames);
        });
        Engine.Start("Screen");
        // Each Select step runs one frame and then reads the material's main texture, so shown[i]
        // is what was displayed after frame i + 1; ToArray forces all eight frames to run in
        // order.
        var shown = Enumerable.Range(0, 8).Select(_ => { Engine.Frame(); return material.GetTexture("_MainTex"); }).ToArray();
        // 30 frames a second on a 60 Hz loop: each texture for two frames.
        Assert.Equal(new[] { frames[0], frames[0], frames[1], frames[1], frames[2], frames[2], frames[0], frames[0] }, shown);
    }

    [Fact]
    public void TitleKeyGuideNamesTheKeysAndBlinks()
    {
        TextMeshProUGUI text = null;
        Engine.RegisterScene("Title", () => text = new GameObject("KeyGuide").AddComponent<TextMeshProUGUI>());
        Engine.Start("Title");
        // The guide script is added after Start, on the text object the scene lambda captured.
        text.gameObject.AddComponent<MenuKeyGuide>();
        // At 60 frames a second, 400 frames is about 6.7 s, and the alpha is sampled after every
        // frame.
        var alphas = Enumerable.Range(0, 400).Select(_ => { Engine.Frame(); return text.alpha; }).ToList();
        Assert.Equal("Spaceキーでゲーム開始\n<color=blue>Zキーでルール説明</color>", text.text);
        // The first sample must equal 1 to three decimals; the minimum and last checks show that
        // it fades almost out and then comes back.
        Assert.Equal(1, alphas[0], 3);
        Assert.True(alphas.Min() < 0.05f);
        Assert.True(alphas.Last() > 0.9f);
    }

    [Fact]
    public void CrewReplaysItsStateAfterBothLengthsAndIsPutBack()
    {
        GameObject crew = null;
        Engine.RegisterScene("Crew", () =>
        {
            crew = new GameObject("Crew");
            crew.transform.localPosition = new Vector3(1, 0, 2);
            // The default clip lasts 1 s and the greeting clip 2 s; the HashName set below selects
            // the greeting.
            crew.AddComponent<Animator>().clips = new[] { new AnimationClip("Idle_Stance_01", 1), new AnimationClip("Greeting_Stance", 2) };
            Engine.Set(crew.AddComponent<CrewAnimation>(), "HashName", "Greeting_Stance");
        });
        Engine.Start("Crew");
        var animator = crew.GetComponent<Animator>();
        // At 1.9 s the 1 s default state is still current, and the crew is moved away so the first
        // replay can be seen putting it back.
        Engine.RunUntil(1.9);
        crew.transform.position = new Vector3(5, 0, 5);
        Assert.Equal(1, animator.GetCurrentAnimatorStateInfo(0).length);
        // First replay after twice the default length (2 s); the next after 1 + 2 s more.
        Engine.RunUntil(2.1);
        Assert.Equal(2, animator.GetCurrentAnimatorStateInfo(0).length);
        Assert.Equal(new Vector3(1, 0, 2), crew.transform.position);
        crew.transform.position = new Vector3(5, 0, 5);
        // The next replay is due at 2 + 1 + 2 = 5 s, so at 5.0 s the moved position still stands.
        Engine.RunUntil(5.0);
        Assert.Equal(new Vector3(5, 0, 5), crew.transform.position);
        Engine.RunUntil(5.2);
        // By 5.2 s the replay has run and the crew is back at its starting position (1, 0, 2).
        Assert.Equal(new Vector3(1, 0, 2), crew.transform.position);
    }
}
