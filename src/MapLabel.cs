/*
 * Serializable map label pairing a text with an id that Set and TextID keep as its remainder
 * modulo 10; Clear resets both, and IsOn reports whether the stored id is positive.
 */
using System;

[Serializable]
public class MapLabel
{
    public int textID = 0;
    public string text = string.Empty;

    public const float XShift = 0.5f;
    public const float YShift = -0.25f;

    public MapLabel() { }
    public int TextID { get { return textID % 10; } }
    public void Clear()
    {
        textID = 0;
        text = string.Empty;
    }
    public void Set(int textID, string text)
    {
        this.textID = textID % 10;
        this.text = text;
    }
    public bool IsOn()
    {
        return textID > 0;
    }
}
