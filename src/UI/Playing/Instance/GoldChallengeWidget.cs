using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.Base.EVTData;
using Lannono.Base.Net;
using Lannono.Client;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Effect;
using Lannono.Logic.Avatar;
using Lannono.Logic.Culture;
using Lannono.Logic.Playing;
using Lannono.Logic.Space;
using Lannono.Logic.Target;
using Lannono.Net;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.Proto.Func;
using Lannono.Proto.Store;
using Lannono.Tutorial;
using Lannono.UI.Appearance;
using Lannono.UI.Appearance.Equip;
using Lannono.UI.Appearance.RealEstat;
using Lannono.UI.Base;
using Lannono.UI.Battle;
using Lannono.UI.Common;
using Lannono.UI.Culture;
using Lannono.UI.Culture.Effect;
using Lannono.UI.Culture.Item;
using Lannono.UI.EffectEditor;
using Lannono.UI.Fight;
using Lannono.UI.Playing.Instance;
using Lannono.UI.Login;
using Lannono.UI.Mail;
using Lannono.UI.Research;
using Lannono.UI.Role;
using Lannono.UI.Scene;
using Lannono.UI.Store;
using Lannono.UI.Tool;
using Lannono.View.Fight;
using Lannono.View.Sound;
using Lannono.UI.Playing;

namespace Lannono.UI.Playing.Instance
{
    /// <summary>
    /// Dungeon tab for the GOLDCH tag.
    /// </summary>
    class GoldChallengeWidget : DungeonWidget<GoldChallengeWidget>
    {
        public override void Awake()
        {
            // Must come before base.Awake, as the base reads the tag when it builds the tabs.
            _playingType = PlayingTag.GOLDCH;
            base.Awake();
        }
    }
}
