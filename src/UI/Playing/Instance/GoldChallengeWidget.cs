/*
 * Gold challenge dungeon page: sets _playingType to GOLDCH before calling base.Awake, so the tag
 * is already in place for anything the base does during Awake and for InitTab.
 */
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Logic.Playing;
using Lannono.Logic.Target;
using Lannono.Net;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using Lannono.UI.Fight;
using Lannono.UI.Playing.Instance;
using Lannono.UI.Login;
using Lannono.UI.Scene;
using Lannono.View.Fight;
using Lannono.UI.Playing;

namespace Lannono.UI.Playing.Instance
{
    class GoldChallengeWidget : DungeonWidget<GoldChallengeWidget>
    {
        public override void Awake()
        {
            _playingType = PlayingTag.GOLDCH;
            base.Awake();
        }
    }
}
