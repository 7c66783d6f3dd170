/*
 * Fades the attached audio source out once another script sets LoadStart. The volume drops by 0.1
 * every 0.1 seconds until it reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BGMController : MonoBehaviour
{
    public bool LoadStart { get; set; }

    bool FadeOutStart;

    AudioSource audiosource;
    private void Awake()
    {
        audiosource = GetComponent<AudioSource>();
    }
    private void Start()
    {
        LoadStart = false;
        FadeOutStart = false;
    }

    // Update is called once per frame
    void Update()
    {
        // FadeOutStart keeps the fade coroutine from starting again on later frames while
        // LoadStart stays true.
        if(LoadStart && !FadeOutStart)
        {
            FadeOutStart = true;
            StartCoroutine(FadeOut());
        }
    }

    IEnumerator FadeOut()
    {
        while(audiosource.volume > 0)
        {
            audiosource.volume -= 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
