// Stand-in for the host program's TextPic component (text with inline pictures and links).
using System;
using UnityEngine;
using UnityEngine.UI;

public class TextPic : Text
{
    // Called with a link's payload when the player clicks a link in the text (the host raises it).
    public Action<string> onHrefClick;

    // The font comes from the Text of the font prefab at fontPath, when there is one.
    public void InitTextPic(Color textColor, int size, VerticalWrapMode wrapMode, string fontPath)
    {
        color = textColor;
        fontSize = size;
        verticalOverflow = wrapMode;
        GameObject fontPrefab = Resources.Load<GameObject>(fontPath);
        Text fontText = fontPrefab != null ? fontPrefab.GetComponent<Text>() : null;
        if (fontText != null)
        {
            font = fontText.font;
        }
    }
}
