/*
 * Pop-up tip. Awake blanks the title and content and makes a click on bg destroy the widget. Init
 * fills both labels from a TipData entry.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine.UI;

namespace Lannono.UI.Scene
{
    public class TipWidget : Widget<TipWidget>
    {
        Text _title;
        Text _content;

        public override void Awake()
        {
            _title = Utils.FindComponent<Text>(transform, "bg/title");
            _title.text = string.Empty;
            _content = Utils.FindComponent<Text>(transform, "bg/content");
            _content.text = string.Empty;
            Utils.FindComponent<Button>(transform, "bg").onClick.AddListener(OnClose);
        }

        public void Init(TipData data)
        {
            // The title joins the raw level value, the localized tip word and the localized
            // instance name with no separators.
            _title.text = data.level + Language.GetStr("ui_scene_tip_tip") + Language.GetStr(data.playing);
            _content.text = Language.GetStr(data.desc);
        }

        private void OnClose()
        {
            DestroyMyself();
        }
    }
}
