/*
 * Builds apply-list rows and titles from prefabs. GetApplyItem makes one row whose "bg0"
 * background shows only on even indexes, and AddPart adds a text cell or a colored button cell
 * under that row's "plane" child. AddTitle builds its cell through AddPart against the cached
 * title transform, so Awake must have filled _content and _title before any title or row is added.
 * ApplyListWidgetItem is a separate row component. It fills name, class, level and fight power for
 * a role id and adds buttons under its "info/buttons" node.
 */
using UnityEngine;
using UnityEngine.UI;
using Lannono.UI.Base;
using Lannono.Base;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Logic.Culture;

namespace Lannono.UI.Common
{
    public class ApplyListWidget<T> : Widget<T> where T : ApplyListWidget<T> ,new ()
    {
        /// <summary>
        /// Resource paths given to ResourceMgr.Instantiate; subclasses may reassign them before
        /// rows are built.
        /// </summary>
        protected string _applyItem = "Prefabs/UI/Common/ApplyListItem";
        protected string _applyPart = "Prefabs/UI/Common/ApplyListPart";

        protected Transform _content;

        protected Transform _title;

        public override void Awake()
        {
            // GetContent and GetTitleTF are virtual, so a subclass with a different hierarchy
            // overrides those lookups instead of Awake.
            _content = GetContent();
            _title = GetTitleTF();
        }

        protected virtual Transform GetTitleTF()
        {
            return transform.Find("title");
        }

        public virtual Transform GetContent()
        {
            return transform.Find("plane/content");
        }

        protected virtual Transform GetApplyItem(int index)
        {
            GameObject go = ResourceMgr.Instantiate(_applyItem);
            // Index 0 shows bg0 and index 1 hides it, so consecutive rows alternate their
            // background.
            go.transform.Find("bg0").gameObject.SetActive(index % 2 == 0);
            return go.transform;
        }

        protected virtual void AddTitle(string title , bool endTitle = false)
        {
            // AddPart first parents the cell under _title's "plane" child, so the title needs that
            // child. Then the cell is moved directly under _title. With endTitle set, the cell's
            // "text/Image" marker is hidden on the last title.
            Transform o = AddPart(_title, title);
            o.Find("text/Image").gameObject.SetActive(!endTitle);
            Utils.SetParent(_title, o);
        }

        /// <summary>
        /// With isButton, the button prefab path is "Prefabs/UI/Common/" plus buttonColor plus
        /// "Button", for example BlueButton by default. The button gets the label and callback, and
        /// the part's own text node is hidden. Otherwise the text is written and its "text/Image"
        /// is hidden. In both cases the part goes under applyItem's "plane" child and is returned.
        /// </summary>
        protected virtual Transform AddPart(Transform applyItem, string partText, bool isButton = false, string buttonColor = "Blue", UnityEngine.Events.UnityAction callback = null )
        {
            GameObject go = ResourceMgr.Instantiate(_applyPart);
            if (isButton)
            {
                GameObject btngo = ResourceMgr.Instantiate("Prefabs/UI/Common/" + buttonColor + "Button");
                Utils.FindComponent<Text>(btngo.transform, "Text").text = partText;
                btngo.GetComponent<Button>().onClick.AddListener(callback);
                Utils.SetParent(go.transform, btngo.transform);
                go.transform.Find("text").gameObject.SetActive(false);
            }
            else
            {
                Utils.FindComponent<Text>(go.transform, "text").text = partText;
                go.transform.Find("text/Image").gameObject.SetActive(false);
            }
            
            Utils.SetParent(applyItem.Find("plane"), go.transform);
            return go.transform;
        }
    }

    public class ApplyListWidgetItem : Lannono.Base.HotFixBase
    {
        Text _name;
        Text _profession;
        Text _lv;
        Text _fightPower;
        Transform _buttons;

        void Awake()
        {
            _name = Utils.FindComponent<Text>(transform, "info/name");
            _profession = Utils.FindComponent<Text>(transform, "info/classes");
            _lv = Utils.FindComponent<Text>(transform, "info/level");
            _fightPower = Utils.FindComponent<Text>(transform, "info/fightpower");
            _buttons = transform.Find("info/buttons");
        }

        public void SetInfo(ulong roleID)
        {
            // The role must already be in RoleHash.Roles, and its class id must resolve in the
            // career table, because both results are dereferenced directly.
            Role role = RoleHash.Roles.Get(roleID);
            _name.text = role.RoleInfo.name;
            int nClassesData = role.RoleInfo.classes;
            Hades.Proto.FM.ClassesData classesData = DataMgr.Wrapper.Career.GetUnit(nClassesData);
            // The career entry holds a language key, which is translated here for display.
            _profession.text = DataMgr.Wrapper.Language.GetStr(classesData.name);
            _lv.text = role.RoleInfo.level.ToString();
            _fightPower.text = role.RoleAttr.fight_power.ToString();
        }

        /// <summary>
        /// The color picks the button prefab by name, as in AddPart. The button is parented under
        /// "info/buttons" and returned so the caller can configure it further.
        /// </summary>
        public Button AddButton(string color, string text, UnityEngine.Events.UnityAction callback = null)
        {
            GameObject go = ResourceMgr.Instantiate("Prefabs/UI/Common/" + color + "Button");
            Utils.FindComponent<Text>(go.transform, "Text").text = text;
            go.GetComponent<Button>().onClick.AddListener(callback);
            Utils.SetParent(_buttons, go.transform);
            return go.GetComponent<Button>();
        }
    }
}
