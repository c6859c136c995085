/*
 * Story dialogue widget: Load builds a Dialog for a dialogue id, and RefreshData keeps the latest
 * DialogInfo.
 */
using Lannono.Base;
using Lannono.Logic.Fight;
using Lannono.View.Fight;
using Lannono.UI.Base;
using UnityEngine;
using Lannono.DataMgr;
using UnityEngine.UI;
using Lannono.UI.Common;
using Lannono.Proto.FM;

namespace Lannono.UI.Story
{
    public class StoryDlgUI : Widget<StoryDlgUI>
    {
        /// <summary>
        /// Latest info passed to RefreshData.
        /// </summary>
        private DialogInfo _info;

        public void Load(int dlgId)
        {
            Dialog dlg = new Dialog(dlgId);
        }

        private void Update()
        {
        }

        protected override void OnRefresh()
        {
        }

        public void RefreshData(DialogInfo info)
        {
            _info = info;
        }
    }
}
