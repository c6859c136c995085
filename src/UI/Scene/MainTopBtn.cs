
/*
 * Sets up one top-menu button on an existing GameObject: it hides the hint image, loads an icon
 * named after the menu level and sizes the image to it, and forwards clicks to the given callback.
 */
namespace Lannono.UI.Scene
{
    using Hades.DataMgr.Wrapper;
    using UnityEngine;
    using UnityEngine.UI;
    using Base;
    using Common;
    using Logic.Fight;

    public class MainTopBtn
    {
        public delegate void TopBtnOnClick();

        public void Init(MenuButtonType level, string szFuncName, GameObject go, TopBtnOnClick ButtonOnClick)
        {
            var btn = go.transform.GetComponent<Button>();
            var img = Utils.FindComponent<Image>(go.transform, "Image");
            var tishi_img = Utils.FindComponent<Image>(go.transform, "tishi");
            go.transform.Find("Text");
            tishi_img.gameObject.SetActive(false);
            // The sprite name uses the level's enum name, so a member named X loads
            // "Scene/Icon/widgetIcon_X".
            img.sprite = Lannono.Base.ResourceMgr.LoadSprite("Scene/Icon/widgetIcon_" + level);
            img.SetNativeSize();

            // The lambda captures the callback and invokes it on each click; a null callback
            // throws only when clicked.
            btn.onClick.AddListener(() =>
            {
                ButtonOnClick();
            });

        }

    }
}
