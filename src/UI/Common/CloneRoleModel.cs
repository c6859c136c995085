/*
 * Makes a display-only copy of a role. InitModel builds a "CloneRole" root object, attaches a new
 * RoleModel, dresses it for the role id, then clears its logic entity. GetModelTF needs InitModel
 * to have run first. Destroy hands the model to ViewHotFixBaseMgr when its GameObject is already
 * gone, otherwise calls Close. It then drops the reference, so a second call does nothing.
 */
using UnityEngine;
using Lannono;
using Lannono.UI.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.View;
using Lannono.View.Base;
using Lannono.Logic.Culture;

namespace Lannono.UI.Common
{
    public class CloneRoleModel
    {
        protected RoleModel _cloneRole;
        public virtual void InitModel(ulong roleID)
        {
            Transform cloneRoot = new GameObject("CloneRole").transform;
            cloneRoot.rotation = Quaternion.Euler(0, 0, 0);
            _cloneRole = new RoleModel();
            _cloneRole.SetGameObject(cloneRoot.gameObject);
            _cloneRole.InitModel(roleID);
            // 脱离逻辑
            _cloneRole.SetLogicEntity(null);
        }

        public virtual Transform GetModelTF()
        {
            return _cloneRole.transform;
        }

        public virtual void Destroy()
        {
           if (_cloneRole != null)
            {
                // 删除模型对象
                if (_cloneRole.gameObject == null)
                {
                    ViewHotFixBaseMgr.Instance.Destroy(_cloneRole);
                }
                else
                {
                    _cloneRole.Close();
                }

                _cloneRole = null;
            }
        }

    }
}
