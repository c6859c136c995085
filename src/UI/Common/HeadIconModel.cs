/*
 * Builds a head-icon model for a role. It fetches the role and reads the model settings for its
 * class and gender. It then either dresses the default body from the role's equipment or loads a
 * dedicated head model with the role's hair. It returns false only when the role is not found.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Logic.Culture;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using System.Collections.Generic;
using Lannono.UI.Base;
using UnityEngine;

namespace Lannono.UI.Common
{
    internal class HeadIconModel : RoleModel
    {
        public override bool InitModel(ulong roleID)
        {
            _role = RoleHash.Roles.Get(roleID);
            if (_role == null) return false;

            // Settings are keyed by class and gender; an empty head_icon_model selects the
            // equipment path.
            MiscRoleModelData data = MiscRoleModelHash.GetData(_role.RoleInfo.classes, _role.RoleInfo.gender);
            if (data.head_icon_model == string.Empty)
            {
                ICollection<EquipGridInfo> values = _role.EquipBar.GetValues();
                List<EquipGridInfo> clothes = new List<EquipGridInfo>();
                foreach (EquipGridInfo grid in values)
                {
                    // Wear positions 1 and 3 are left out of the dressing list.
                    if (grid.wear_pos != 1 &&
                        grid.wear_pos != 3)
                    {
                        clothes.Add(grid);
                    }
                }
                Clothing(clothes, _role.RoleInfo.gender, _role.RoleInfo.hair);
            }
            else
            {
                var hair = HairHash.GetUnit(_role.RoleInfo.hair);
                GameObject model = ResourceMgr.Instantiate("Prefabs/Character/Role/" + data.head_icon_model);
                GameObject hairgo = ResourceMgr.Instantiate("Prefabs/Character/Equip/Hair/" + hair.model);
                // The dedicated model stands in as the clothes, and the hair is mounted on it.
                this._clothes = model.transform;
                AddPart(UnitMount.Hair, hairgo.transform);
            }

            return true;
        }

    }
}
