/*
 * Builds the preview model of one equipment item for ModelToRawImage. SetEquip stores the item id.
 * LoadModel then looks the item up in the given role's equips and loads its drop model. It
 * attaches a refine effect when a refine level reaches the configured threshold, and wraps the
 * model in a new root posed from the RefineEquipModelPos table.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using UnityEngine;

namespace Lannono.UI.Common
{
    public class EquipToRawImage : ModelToRawImage
    {
        /// <summary>
        /// Must be set through SetEquip before LoadModel runs.
        /// </summary>
        private ulong _itemID;
        public void SetEquip(ulong itemID)
        {
            _itemID = itemID;
        }

        protected override Transform LoadModel(ulong roleID)
        {
            Equip eq = RoleHash.Get(roleID).Equips.Get(_itemID);
            var equip = eq.GetEquipData();

            var refineEquipModelPos = RefineEquipModelPos.GetUnit(equip.id);
           
            GameObject fashionGO = Utils.GetEquipDropModel(equip);
            if(equip.refine_effect != string.Empty)
            {
                //只在某等级后显示精炼特效
                int refineLv = MiscHash.GetUnit("ShowEquipEffectByRefineLV").value;
                // The effect prefab folder comes from the name of the first wear part's enum value
                // with its first three characters dropped.
                var equipPos = (EquipWearPos)equip.wear_part[0];
                foreach (var info in eq.EquipSpecInfo.refine_infos)
                {
                    // One qualifying refine entry is enough; the break limits the model to a
                    // single effect.
                    if (info.level >= refineLv)
                    {
                        GameObject refineFxGo = ResourceMgr.Instantiate("Prefabs/FX/Equip/" + equipPos.ToString().Substring(3) + "/" + equip.refine_effect);
                        Utils.SetParent(fashionGO.transform, refineFxGo.transform);
                        break;
                    }
                }
            }
      
            // Destroys the previous preview before the new root is returned.
            if (_model != null) { MonoBehaviour.DestroyImmediate(_model.gameObject); }
             
            GameObject root = new GameObject();
            // The model goes under a new root, so the table's base x/z rotation applies to the
            // root while the model's own scale, position and rotation stack beneath it. Without a
            // table row, the model keeps its prefab pose.
            Utils.SetParent(root.transform,fashionGO.transform);
            if (refineEquipModelPos != null)
            {
                root.transform.Rotate(new Vector3(refineEquipModelPos.origin_rotate_x, 0, refineEquipModelPos.origin_rotate_z));
                fashionGO.transform.localScale = Vector3.one * refineEquipModelPos.refine_scale;
                fashionGO.transform.position = new Vector3(refineEquipModelPos.refine_pos_x, refineEquipModelPos.refine_pos_y, refineEquipModelPos.refine_pos_z);
                fashionGO.transform.Rotate(new Vector3(refineEquipModelPos.refine_rotate_x, refineEquipModelPos.refine_rotate_y, refineEquipModelPos.refine_rotate_z));
            }
        
            return root.transform;
        }
    }
}
