/*
 * A ScriptableObject asset holding an icon, a title and a list of sections with heading, text,
 * link text and URL.
 */
using System;
using UnityEngine;

public class Readme : ScriptableObject 
{
    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;

    [Serializable]
    public class Section 
    {
        public string heading, text, linkText, url;
    }
}
