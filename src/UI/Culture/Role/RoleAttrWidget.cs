/*
 * Generic base for role attribute pages. Subclasses override ShowAttrs, which runs on enable and
 * on refresh, and call CreateAttrGrid for each attribute they show.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Fight;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Logic.Culture;

using DataHash = Lannono.DataMgr.Wrapper;
namespace Lannono.UI.Culture.Role
{
    public class RoleAttrWidget<T> : Widget<T> where T : RoleAttrWidget<T>, new()
    {
        protected ulong _roleID;

        public void Init(ulong roleID)
        {
            _roleID = roleID;
        }

        /// <summary>
        /// Holds one grid per attribute type, so a repeated ShowAttrs updates existing grids in
        /// place instead of adding duplicates under the content root.
        /// </summary>
        Dictionary<AttrType, AttrGridWidget> AttrGrids = new Dictionary<AttrType, AttrGridWidget>();

        protected void CreateAttrGrid(AttrType attrType, Transform rootContent)
        {
			Logic.Fight.Unit unit = Singleton<Logic.Fight.Scene>.Instance.Unit(_roleID);
			AttrType t = attrType;
			// A role with no unit in the fight scene shows 0 for the attribute.
			int item = (unit != null) ? unit.Attr[t] : 0;
			if (AttrGrids.ContainsKey(attrType))
			{
				AttrGrids[attrType].Init((int)attrType, item);
			}
			else
			{
				AttrGridWidget item2 = Widget<AttrGridWidget>.Create("");
				item2.Init((int)attrType, item);
				Utils.SetParent(rootContent, item2.transform);
				AttrGrids[attrType] = item2;
			}
        }

        protected override void OnRefresh()
        {
            ShowAttrs();
        }
        #region virtual function
        public override void OnEnable()
        {
            ShowAttrs();
        }

        protected virtual void ShowAttrs()
        {
        }

        #endregion
    }
}
