/*
 * Creates a CloneRole holder object with no rotation, fills it with a HeadIconModel for the given
 * role and attaches no logic entity.
 */
using Lannono.Logic.Culture;
using Lannono.UI.Base;
using UnityEngine;

namespace Lannono.UI.Common
{
    public class HeadRoleModel : CloneRoleModel
    {
        public override void InitModel(ulong roleID)
        {
            var go = new GameObject("CloneRole");
            Transform modeltra = go.transform;
            modeltra.rotation = Quaternion.Euler(0f, 0f, 0f);

            _cloneRole = new HeadIconModel();
            _cloneRole.SetGameObject(modeltra.gameObject);
            _cloneRole.InitModel(roleID);
            _cloneRole.SetLogicEntity(null);
        }
    }
}
