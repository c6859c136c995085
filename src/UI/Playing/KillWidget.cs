/*
 * Kill notice showing the killer's and the victim's class icon and name. A one-shot timer destroys
 * it ten seconds after Awake, and OnDestroy flags that timer deleted if the widget goes earlier.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Playing
{
    public class KillWidget<T> : Widget<T> where T : Widget<T>, new()
    {
        private Transform _killer;
        private Transform _dead;
        private Timer _timer;
        public override void Awake()
        {
            _killer = transform.Find("plane/plane/killer");
            _dead = transform.Find("plane/plane/dead");
            // One-shot 10000 ms timer whose callback destroys the widget.
            _timer = Helper.TimerHeap.CreateTimer(10000, prarm => { DestroyMyself(); }, null, false);
        }
        public void Init(ulong killer, ulong dead)
        {
            // Both ids are looked up in the role table, and each side is filled through the
            // overridable SetRole.
            Role killRole = RoleHash.Roles.Get(killer);
            SetRole(_killer, killRole);
            Role deadRole = RoleHash.Roles.Get(dead);
            SetRole(_dead, deadRole);
        }
        protected virtual void SetRole(Transform roleTF, Role role)
        {
            Proto.FM.ClassesData data = DataMgr.Wrapper.Career.GetUnit(role.RoleInfo.classes);
            Image icon = Utils.FindComponent<Image>(roleTF, "icon");
            // The icon path is the class icon name plus the "_02" suffix under the role-create
            // icon folder.
            icon.sprite = ResourceMgr.LoadSprite("Login/RoleCreate/Icon/" + data.class_icon + "_02");

            Text name = Utils.FindComponent<Text>(roleTF, "name");
            name.text = role.RoleInfo.name;
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            _timer.DeleteTag = true;
        }
    }
}
