// Stand-in for the host program's InputTextPic helper (chat input with item links).
using System.Collections.Generic;
using UnityEngine.UI;

public class InputTextPic
{
    private InputField _input;
    private int _fontSize;
    private readonly List<object> _items = new List<object>();

    public void Init(InputField input, int fontSize)
    {
        _input = input;
        _fontSize = fontSize;
    }

    // The text to send: what the player typed.
    public string SendText
    {
        get { return _input.text; }
    }

    // Shares an item in the message being written (the item is the program's own object).
    public void GetItemInfo(object item)
    {
        _items.Add(item);
    }

    // Empties the input after a send.
    public void Clear()
    {
        _input.text = "";
        _items.Clear();
    }
}
