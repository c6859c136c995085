/*
 * A grid cell keyed by a ulong Id. Its click callback takes a ulong, and Togg and IsFocus can only
 * be set.
 */
using UnityEngine.UI;
using System;
using Lannono.Base;
using Lannono.DataMgr;
using UnityEngine;
using UnityEngine.Events;

namespace Lannono.UI.Culture.Item
{
    public interface IGrid
    {
        ulong Id { get; set; }
        ToggleGroup Togg { set; }
        bool IsFocus { set; }
        bool BreakClick { get; set; }
        Action<ulong> OnClickGrid { get; set; }
    }
}
