/*
 * Shows a role model inside a UI panel. Init starts with Destroy, so it can be called again for
 * another role. It reuses or adds a RotateModelRawImage on rootTransform and builds a
 * RolePanlModel on a new "CloneRolePanleModel" object. It then dresses the model for the role id,
 * detaches it from logic, and gives the object to the rotate component. Destroy follows the same
 * two-way cleanup as CloneRoleModel.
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
    public class CloneRolePanleModel
    {
        private RolePanlModel _rolePanlModel;
        private RotateModelRawImage _rotateModelRawImage;
        public void Init(ulong roleID,Transform rootTransform)
        {
            Destroy();
            _rotateModelRawImage = rootTransform.GetComponent<RotateModelRawImage>();
            if (_rotateModelRawImage == null)
            {
                _rotateModelRawImage = rootTransform.gameObject.AddComponent<RotateModelRawImage>();
            }
            Transform cloneRoot = new GameObject("CloneRolePanleModel").transform;
            cloneRoot.rotation = Quaternion.Euler(0, 0, 0);
            _rolePanlModel = new RolePanlModel();
            _rolePanlModel.SetGameObject(cloneRoot.gameObject);
            // Assigned before InitModel; RolePanlModel's RootTransform override returns this
            // field.
            _rolePanlModel.RootTransForm = rootTransform;
            _rolePanlModel.InitModel(roleID);
            // 脱离逻辑
            _rolePanlModel.SetLogicEntity(null);
            // The rotate component receives the clone root object, not the panel transform.
            _rotateModelRawImage.Init(cloneRoot.gameObject, null, false);
        }

        public virtual Transform GetModelTF()
        {
            return _rolePanlModel.transform;
        }

        public virtual void Destroy()
        {
           if (_rolePanlModel != null)
            {
                // 删除模型对象
                if (_rolePanlModel.gameObject == null)
                {
                    ViewHotFixBaseMgr.Instance.Destroy(_rolePanlModel);
                }
                else
                {
                    _rolePanlModel.Close();
                }

                _rolePanlModel = null;
            }
        }

    }
}
