/*
 * Lists the roles in one friend category as rows with name, ID, class, level and guild columns.
 * Awake adds the five column titles under bg/title. Init(FriendType) rebuilds the rows from the
 * main role's list for that type. Selecting a row opens a FriendMenuListWidget for that role and
 * type.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Logic.Social;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Social.Friend
{
    public class FriendListWidget : ApplyListWidget<FriendListWidget>
    {
        public override void Awake()
        {
            base.Awake();
            #region title 
            AddTitle(Language.GetStr("ui_text_name"));
            AddTitle(Language.GetStr("ui_text_ID"));
            AddTitle(Language.GetStr("ui_team_job"));
            AddTitle(Language.GetStr("ui_team_lv"));
            AddTitle(Language.GetStr("ui_text_guild"));
            #endregion
        }
        /// <summary>
        /// ApplyListWidget overrides give the title row and the content that rows, and
        /// FriendFindWidget results, are parented to.
        /// </summary>
        protected override Transform GetTitleTF()
        {
            return transform.Find("bg/title");
        }

        public override Transform GetContent()
        {
            return transform.Find("bg/ScrollView/Content");
        }

        public void Init(FriendType ft)
        {
            List<ulong> relation = MainRole.Friends.GetList(ft);
            // Old rows are destroyed first, so calling Init again for another type replaces the
            // list instead of adding to it.
            Utils.DestroyChilds(_content);
            foreach (ulong item in relation)
            {
                {
                    GameObject go = ResourceMgr.Instantiate("Prefabs/UI/Social/Friend/FriendRoleTab");
                    Utils.SetParent(_content, go.transform);
                    Role role = RoleHash.Create(item);
                    SocialInfo rdm = SocialInfoHash.Get(item);
                    Utils.FindComponent<Text>(go.transform, "name").text = rdm.name;
                    Utils.FindComponent<Text>(go.transform, "id").text = item.ToString();
                    // The class label comes from the career table entry's name key, translated
                    // through Language.
                    ClassesData classes = Career.GetUnit(rdm.career);
                    Utils.FindComponent<Text>(go.transform, "classes").text = Language.GetStr(classes.name);
                    Utils.FindComponent<Text>(go.transform, "lv").text = rdm.level.ToString();
                    Utils.FindComponent<Text>(go.transform, "guild").text = rdm.guild_name;

                    Toggle toggle = go.GetComponent<Toggle>();
                    // Rows share the content's ToggleGroup, so one is selected at a time. item and
                    // ft are captured per row, so each menu opens for its own role and the list's
                    // type, and only if no menu is already open.
                    toggle.group = _content.GetComponent<ToggleGroup>();
                    toggle.onValueChanged.AddListener((bool isOn) =>
                    {
                        if (isOn && Widget<FriendMenuListWidget>.GetWidget() == null)
                        {
                            MenuListWidget<FriendMenuListWidget>.CreateMenuList<FriendMenuListWidget>().SetMenu(item, ft, go.transform);
                        }
                    });
                }
            }
        }
    }
}
