/*
 * Shows the new-player panel: its beginGame button destroys the widget, and the button label comes
 * from language key ui_new_player.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Scene
{
    public class NewPlayerWidget : Widget<NewPlayerWidget>
    {
        public override void Awake()
        {
            Utils.FindComponent<Button>(this.transform, "mask/bg/beginGame").onClick.AddListener(this.DestroyMyself);

            Utils.FindComponent<Text>(this.transform, "mask/bg/beginGame/Text").text = Language.GetStr("ui_new_player");
        }
    }
}
