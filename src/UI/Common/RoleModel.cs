/*
 * A MainRole used only for display. After the base step, OnModelCreate broadcasts
 * OnModelCreateFinish with the model transform. InitModel fetches the role by id and reads the
 * equip bar values. It takes gender and hair from SocialInfo when present, otherwise from
 * RoleInfo, otherwise leaves both at 0, and passes them to Clothing. It always returns true.
 */
using UnityEngine;
using Lannono;
using Lannono.UI.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.View;
using Lannono.View.Base;
using Lannono.Logic.Culture;
using Lannono.UI.Login;

namespace Lannono.UI.Common
{
    public class RoleModel : Lannono.UI.Login.MainRole
    {

        /// 模型创建回调
        protected override void OnModelCreate()
        {
            base.OnModelCreate();
            Lannono.Base.EvtDispatcher.Dispatch((int)UIEvent.OnModelCreateFinish, ModelTf);
        }

        public virtual bool InitModel(ulong roleID)
        {
            _role = RoleHash.Get(roleID, true);
            // |-- 初始化模型内容
            var equipModelArray = _role.EquipBar.GetValues();

            int gender = 0;
            int hair = 0;
            if (_role.SocialInfo != null)
            {
                gender = _role.SocialInfo.gender;
                hair = _role.SocialInfo.hair;
            }
            else if (_role.RoleInfo != null)
            {
                gender = _role.RoleInfo.gender;
                hair = _role.RoleInfo.hair;
            }

            Clothing(equipModelArray, gender, hair);
            return true;
        }
    }
}
