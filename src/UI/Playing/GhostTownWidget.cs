/*
 * Shows the two team scores for this fight mode and removes itself when the playing finishes.
 * Awake hides the inherited leave button and requests a fight report. OnRefresh copies the type 9
 * and type 8 entries of MainRole.Playing.MemberCount into the blue and red score texts.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using UnityEngine.UI;
using UI = UnityEngine.UI;

namespace Lannono.UI.Playing
{
    class GhostTownWidget : FightPlaying<GhostTownWidget>
    {
        public override void Awake()
        {
            base.Awake();
            _leave.gameObject.SetActive(false);
            MainRole.Playing.PlayingFightReportReq();
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            // Adds command 4660 to the list of ids the base registers for this widget.
            registerCmds.AddRange(new List<int> { 4660 });
        }

        protected override void OnRefresh()
        {
            // Entries of any other type are ignored, and if a type appears twice the later value
            // wins.
            foreach (TypeVal playingFightReport in MainRole.Playing.MemberCount)
            {
                if (playingFightReport.type == 9)
                {
                    _blueScore.text = playingFightReport.val.ToString();
                }
                else if(playingFightReport.type==8)
                {
                    _redScore.text = playingFightReport.val.ToString();
                }
            }
        }

        public override void OnPlayingFinish(object obj)
        {
            base.OnPlayingFinish(obj);
            Destroy(gameObject);
        }

        protected override void SetTeamUI()
        {
            _left.sprite = ResourceMgr.LoadSprite("Playing/Icon/ACDark");
            _right.sprite = ResourceMgr.LoadSprite("Playing/Icon/ACLight");
        }
    }
}
