/*
 * Shows and toggles the main role's PK mode. Awake loads the peace icon and subscribes to the main
 * role's group color change event. Start switches the icon when the color is already All and wires
 * the button, and OnDestroy unsubscribes. A click only sends a request to the server; the icon
 * changes later, when the color change event arrives.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Scene
{
    /// <summary>
    /// 战斗模式
    /// </summary>
    public class PKModeWidget : Widget<PKModeWidget>
    {

        Image _tip;
        Button _pk;

        public override void Awake()
        {
           
            _pk = Utils.FindComponent<Button> (transform, "bg/pk");
            // The button and the icon image are both components of the same bg/pk object.
            _tip = Utils.FindComponent<Image>(transform, "bg/pk");
            _tip.sprite = ResourceMgr.LoadSprite("Scene/Icon/widgetIcon_peace");

            EvtDispatcher.Register(EventKey.OnFightGroupColorChange, OnFightGroupColorChange, MainRole.Id);
        }
        public override void Start()
        {
            base.Start();

            if (Singleton<Logic.Fight.Scene>.Instance.MainRole.GroupColor == (int)RoleColor.All)
            {
                _tip.sprite = ResourceMgr.LoadSprite("Scene/Icon/widgetIcon_all");
            }

            // Asks for the opposite of the current state: a role whose color is All sends ispk
            // false, and any other color sends ispk true.
            _pk.onClick.AddListener(()=> {

                if (Singleton<Logic.Fight.Scene>.Instance.MainRole.GroupColor == (int)RoleColor.All)
                {
                    FightPKNtf ntf = new FightPKNtf();
                    ntf.ispk = false;
                    Channel.Send(NtfCode.C2S_FIGHT_PK_NTF, ntf);
                }
                else
                {
                    FightPKNtf ntf = new FightPKNtf();
                    ntf.ispk = true;
                    Channel.Send(NtfCode.C2S_FIGHT_PK_NTF, ntf);
                }
            });
        }


        private void OnFightGroupColorChange(object obj)
        {
            // The event can arrive while the scene has no main role, and it is ignored in that
            // case.
            if (Singleton<Logic.Fight.Scene>.Instance.MainRole == null)
            {
                return;
            }

            if (Singleton<Logic.Fight.Scene>.Instance.MainRole.GroupColor == (int)RoleColor.All)
            {
                _tip.sprite = ResourceMgr.LoadSprite("Scene/Icon/widgetIcon_all");
            }
            else
            {
                _tip.sprite = ResourceMgr.LoadSprite("Scene/Icon/widgetIcon_peace");
            }   
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove(EventKey.OnFightGroupColorChange, OnFightGroupColorChange, MainRole.Id);
        }
    }
}
