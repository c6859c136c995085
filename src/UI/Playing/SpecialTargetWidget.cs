/*
 * A variant of the target panel that shows only the title. Awake runs the base setup and then
 * hides the content and time rows. Init sets the localised title without the base's kill text or
 * countdown deadline.
 */
using UnityEngine;
using UnityEngine.UI;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Playing
{
    public class SpecialTargetWidget : PlayingTargetWidget
    {
        private Text _content;
        private Text _time;
        private Text _title;

        public override void Awake()
        {
            base.Awake();
            _content = Utils.FindComponent<Text>(transform, "bg/content");
            _content.gameObject.SetActive(false);
            _time = Utils.FindComponent<Text>(transform, "bg/time");
            _time.gameObject.SetActive(false);
            _title = Utils.FindComponent<Text>(transform, "bg/title");
        }
        public override void Init(PlayingData curPlaying)
        {
            _title.text = Language.GetStr(curPlaying.name);
        }
    }
}
