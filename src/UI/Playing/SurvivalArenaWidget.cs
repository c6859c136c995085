/*
 * Score bar for the survival arena. After a fight report is requested, OnRefresh writes
 * MemberCount entries of type 5 to the blue score and type 6 to the red score, and SetTeamUI loads
 * the blue and purple team icons.
 */
using Lannono.Base;
using Lannono.Logic;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using UI = UnityEngine.UI;

namespace Lannono.UI.Playing
{
    public class SurvivalArenaWidget : FightPlaying<SurvivalArenaWidget>
    {
        public override void Awake()
        {
            base.Awake();
            MainRole.Playing.PlayingFightReportReq();
        }

        protected override void OnRefresh()
        {
            // Other types are skipped, and a repeated type overwrites the earlier value.
            foreach (TypeVal playingFightReport in MainRole.Playing.MemberCount)
            {
                if (playingFightReport.type == 5)
                {
                    _blueScore.text = playingFightReport.val.ToString();
                }
                else if (playingFightReport.type == 6)
                {
                    _redScore.text = playingFightReport.val.ToString();
                }
            }
        }

        protected override void SetTeamUI()
        {
            _left.sprite = ResourceMgr.LoadSprite("Playing/Icon/GCSurvivalBlue");
            _right.sprite = ResourceMgr.LoadSprite("Playing/Icon/GCSurvivalPurple");
        }
    }
}
