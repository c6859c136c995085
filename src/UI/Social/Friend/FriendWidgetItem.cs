/*
 * Fills a friend-list row's name, level and class badge from the SocialInfoHash entry for a role
 * id, then wires the row's button to open a friend menu. The entry is read without a null check.
 */
using System;
using UnityEngine;
using Lannono.DataMgr.Wrapper;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.UI.Common;
using Lannono.UI.Base;
using Lannono.Logic.Social;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.CS;

namespace Lannono.UI.Social.Friend
{
    class FriendWidgetItem
    {
        public void Init(UInt64 roleID, FriendType ft, GameObject go)
        {
            SocialInfo data = SocialInfoHash.Get(roleID);
            Text theName = Utils.FindComponent<Text>(go.transform, "Text_name");
            Text theLevel = Utils.FindComponent<Text>(go.transform, "icon_class/Text_level");
            Image theLevelBG = Utils.FindComponent<Image>(go.transform, "icon_class");
            Image theHead = Utils.FindComponent<Image>(go.transform, "icon");

            theName.text = data.name;
            theLevel.text = data.level.ToString();
            theLevelBG.sprite = ResourceMgr.LoadSprite("Login/RoleCreate/Icon/occupation0" + data.career + "_01");
            
            Button theButton = Utils.FindComponent<Button>(go.transform, "Button");
            // The click does nothing while a friend menu already exists. Otherwise it creates one,
            // passing the role id, the friend type and the row's transform.
            theButton.onClick.AddListener(() =>
            {
                if (MenuListWidget<FriendMenuListWidget>.GetWidget() != null)
                {
                    return;
                }
                FriendMenuListWidget theMenuList = MenuListWidget<FriendMenuListWidget>.CreateMenuList<FriendMenuListWidget>();
                theMenuList.SetMenu(roleID, ft, go.transform);
            });
        }
    }
}
