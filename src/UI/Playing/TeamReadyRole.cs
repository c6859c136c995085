/*
 * One member slot in the team ready panel. Awake caches the slot's parts, hides every ready mark
 * and lets the menu toggle open a team menu for the slot's role. Init fills the slot from a role
 * id and its ready state, and Close empties the slot again. TeamReadyWidget creates one of these
 * per panel child and drives Init and Close from the team's replies.
 */
using Lannono.Base;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Playing
{
    
    public class TeamReadyRole : Lannono.Base.HotFixBase
    {
        private Transform _roleInfo;
        private Transform _choice;
        private GameObject _ready;
        private GameObject _noReady;
        private GameObject _tig;
        private GameObject _tReady;

        private SocialInfo _socialInfo;
            
        public override void Awake()
        {
            _roleInfo = transform.Find("roleInfo");
            _choice = transform.Find("choice");
            _ready = _choice.Find("ready").gameObject;
            _noReady = _choice.Find("noReady").gameObject;
            _tig = transform.Find("tig").gameObject;
            _tReady = transform.Find("ready").gameObject;
            _tReady.GetComponent<Text>().text = Language.GetStr("ui_playing_team_isReady");
            _choice.gameObject.SetActive(false);
            _ready.SetActive(false);
            _noReady.SetActive(false);
            _tReady.SetActive(false);
            // The menu uses _socialInfo from the latest Init, so it targets whichever role the
            // slot currently shows.
            Utils.FindComponent<Toggle>(_roleInfo, "menu").onValueChanged.AddListener(isOn =>
            {
                if (isOn)
                {
                    Common.MenuListWidget<Social.Team.TeamMenuListWidget>.CreateMenuList<Social.Team.TeamMenuListWidget>()
                        .SetMenu(_socialInfo.id);
                }
            });
        }
        
        public void Init(ulong roleId,bool isReady,bool isClick)
        {
            _roleInfo.gameObject.SetActive(true);
            _choice.gameObject.SetActive(true);
            _ready.SetActive(isReady);
            // The not-ready mark needs both conditions: the member has answered (isClick) but is
            // not ready, as with a refusal. A member who has not answered shows neither mark.
            _noReady.SetActive(!isReady & isClick);
            _tReady.SetActive(isReady);
            _socialInfo = Logic.Social.SocialInfoHash.Get(roleId);
            Utils.FindComponent<Text>(_roleInfo,"name").text = _socialInfo.name;
            // For the local player the level comes from the live role info rather than the social
            // cache.
            if (roleId == Helper.MainRole.Id)
            {
                Utils.FindComponent<Text>(_roleInfo, "lv").text = Helper.MainRole.RoleInfo.level.ToString();    
            }
            else
            {
                Utils.FindComponent<Text>(_roleInfo,"lv").text = _socialInfo.level.ToString();    
            }
            ClassesData classesData = DataMgr.Wrapper.Career.GetUnit(_socialInfo.career);
            Utils.FindComponent<Image>(_roleInfo,"icon").sprite = ResourceMgr.LoadSprite("Login/RoleCreate/Icon/"+classesData.class_icon+"_01");
        }

        public void Close()
        {
            // Hiding _choice also hides its ready and noReady children.
            _roleInfo.gameObject.SetActive(false);
            _choice.gameObject.SetActive(false);
            _tReady.SetActive(false);
        }
    }

}
