/*
 * Cycles through the frames array on the renderer's shared material at a fixed rate, wrapping back
 * to the first frame after the last.
 */
using UnityEngine;

public class AnimatedTexture : MonoBehaviour
{
    public float fps = 30.0f;
    public Texture2D[] frames;

    private int frameIndex;
    private MeshRenderer rendererMy;

    void Start()
    {
        rendererMy = GetComponent<MeshRenderer>();
        NextFrame();
        // The first frame is set right away. After that, frames change every 1/fps seconds, so 30
        // fps gives about 0.033 s per frame.
        InvokeRepeating("NextFrame", 1 / fps, 1 / fps);
    }

    void NextFrame()
    {
        rendererMy.sharedMaterial.SetTexture("_MainTex", frames[frameIndex]);
        frameIndex = (frameIndex + 1) % frames.Length;
    }
}
