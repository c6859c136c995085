/*
 * Supplies ModelToRawImage with a head model: LoadModel builds a HeadRoleModel for the role id and
 * returns its transform.
 */
using UnityEngine;

namespace Lannono.UI.Scene
{
    public class HeadIconModel : Common.ModelToRawImage
    {
        protected override Transform LoadModel(ulong roleID)
        {
            _crm = new Common.HeadRoleModel();
            _crm.InitModel(roleID);
            return _crm.GetModelTF();
        }
    }
}
