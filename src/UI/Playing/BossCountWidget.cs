/*
 * Header for a boss instance with join count, entry time and title. Awake caches the three labels
 * and fills the title from the current instance data, Init keeps the given instance data, and
 * GetPaht exposes the widget's prefab path.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine.UI;
using Lannono.Proto.CS;

namespace Lannono.UI.Playing
{
    /// <summary>
    /// BOSS副本 界面头部信息
    /// </summary>
    public class BossCountWidget : Widget<BossCountWidget>
    {
        static string _widgetPath = "Playing/PlayingJoinCountWidget";

        Text _joinCount;
        Text _enterTime;
        Text _title;

        PlayingData _curPlaying;

        public override void Awake()
        {
            _joinCount = Utils.FindComponent<Text>(transform, "bg/count/Text");
            _enterTime = Utils.FindComponent<Text>(transform, "bg/time/Text");
            _title = Utils.FindComponent<Text>(transform, "bg/title");
            // The title uses the raw name field of MainRole's current instance data, with no
            // Language lookup.
            _title.text = MainRole.Playing.GetPlayingData().name;
        }

        public void Init(PlayingData curPlaying)
        {
            _curPlaying = curPlaying;   
        }

        public static string GetPaht()
        {
            return _widgetPath;
        }
    }

}
