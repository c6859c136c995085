/*
 * Fills the attack-city objective panel of an instance. Awake caches the labels and writes the
 * fixed target prefix. Init then writes the localized instance name and objective text and passes
 * the instance end time to the inherited _overTime field.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine.UI;

namespace Lannono.UI.Playing
{
    public class AttackCityTargetWidget : PlayingTargetWidget
    {
        Text _content;
        Text _text;
        Text _title;

        public override void Awake()
        {
            base.Awake();
      
            _content = Utils.FindComponent<Text>(transform, "bg/content");
            // The label is followed by a full-width colon, and the objective text child sits under
            // this content label.
            _content.text = Language.GetStr("ui_playing_target") + "：";
            _text = Utils.FindComponent<Text>(_content.transform, "text");
            _title = Utils.FindComponent<Text>(transform, "bg/title");
        }

        public override void Init(PlayingData curPlaying)
        {
            _title.text = Language.GetStr(curPlaying.name);
            _text.text = Language.GetStr("ui_playing_attackCity");
            _overTime = MainRole.Playing.GetEndTime();
        }
    }
}
