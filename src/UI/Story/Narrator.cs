/*
 * Plays a timed narration. Load finds the name and content texts and shows a dialog line. Each
 * line then schedules GetNextDialog with its time, moving to next_id until an id of 0 pops the
 * widget.
 */
using Lannono.DataMgr;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Story
{
    public class Narrator : Widget<Narrator>
    {
        public void Load(int dlgId)
        {
            _dlgId = dlgId;

            Transform tr = transform.Find("Text_name");
            if (tr != null)
            {
                _roleName = tr.GetComponent<Text>();
            }
            tr = transform.Find("Text_content");
            if (tr != null)
            {
                _content = tr.GetComponent<Text>();
            }

            SelfRefresh();
        }

        public void SelfRefresh()
        {
            if (_dlgId == 0)
            {
                PopLayoutMyself();
                return;
            }

            var dlg = DataMgr.Wrapper.DialogHash.GetUnit(_dlgId, true);

            string tempName;
            // Speaker 0 shows the main role's name; either name then passes through the language
            // table.
            if (dlg.speaker == 0)
            {
                tempName = Helper.MainRole.RoleInfo.name;
            }
            else
            {
                tempName = DataMgr.Wrapper.NpcHash.GetUnit(dlg.speaker, true).name;
            }
            _roleName.text = DataMgr.Wrapper.Language.GetStr(tempName);
            _content.text = dlg.content;

            // GetNextDialog is scheduled by name on CSHotFixMain.Instance, with the line's time as
            // the second argument.
            CSHotFixMain.Instance.Invoke("GetNextDialog", dlg.time);
        }

        private void GetNextDialog()
        {
            _dlgId = Wrapper.DialogHash.GetUnit(_dlgId, true).next_id;
            SelfRefresh();
        }

        private int _dlgId;
        private Text _roleName;
        private Text _content;
        private Image _portrait;
        private AudioSource audio;
    }
}
