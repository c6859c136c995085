/*
 * Holds one public PlayingData field, LastPlaying, and has no behaviour of its own.
 */
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;

namespace Lannono.UI.Playing.Instance
{
    public class ActivityBigTab : Lannono.Base.HotFixBase
    {
        public PlayingData LastPlaying;
    }
}
