/*
 * Panel variant of RoleModel. Once the model is created it plays the FightIdle animation. Its
 * RootTransform override puts gameObject on the "UI" layer and returns the RootTransForm field set
 * by its owner.
 */
using UnityEngine;
using Lannono;
using Lannono.UI.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.View;
using Lannono.View.Base;
using Lannono.Proto;
using Lannono.Logic;
using Lannono.Logic.Culture;
namespace Lannono.UI.Common
{
    public class RolePanlModel : RoleModel
    {
        public Transform RootTransForm;

        protected override void OnModelCreate()
        {
            base.OnModelCreate();
            GetAnimator().Play(AnimatorName.FightIdle);
        }


        protected override Transform RootTransform()
        { 
            Lannono.View.Base.Utils.SetLayer(gameObject, "UI");

            return RootTransForm;
        }
    }
}
