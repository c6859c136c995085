/*
 * Fills one name/value row prefab. For rows with a tip button, it shows a text tip listing honor
 * names with the score range each one covers.
 */
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Role
{
    public class RoleInfoGridWidget
    {
        public void Init(GameObject go, string name, string val, bool hadTip)
        {
            Utils.FindComponent<Text>(go.transform, "txtName").text = name;
            Utils.FindComponent<Text>(go.transform, "txtValue").text = val;

            Button btn = Utils.FindComponent<Button>(go.transform, "tip");
            // The button is wired to OpenTip in every case; only its visibility follows hadTip.
            btn.onClick.AddListener(OpenTip);
            btn.gameObject.SetActive(hadTip);
        }

        void OpenTip()
        {
            var units = DataMgr.Wrapper.PlayingMatchingLvHash.GetUnits();
            var str = string.Empty;
            int preScore = 0;
            int i = 0;
            foreach (var e in units)
            {
                ++i;
                if (e.honor != string.Empty)
                {
                    // Each honored row covers the range from the previous row's score up to one
                    // below its own; the last row also includes its own score. Example: scores 100
                    // and 250 give 0-99 and 100-250. preScore advances on every row, so a row
                    // without an honor still sets where the next range starts.
                    int nEqual = (i == units.Count) ? 0 : 1;
                    str += DataMgr.Wrapper.Language.GetStr(e.honor);
                    str += string.Format("        {0}-{1}{2}\n", preScore, e.score - nEqual, DataMgr.Wrapper.Language.GetStr("ui_roleinfo_match_exp"));
                }
                preScore = e.score;
            }
            
            MiniTextTipsWidget.Open(str, "提示");
        }
    }
}
