/*
 * Builds the floating name label shown over a dropped item. Create instantiates the shared
 * unit-flag prefab under the UI camera's flag root, binds the item, then runs Start. Start, in the
 * base Flag, reads the mount, name and colour format from the overrides below.
 */
using Lannono.Base;
using Lannono.Proto.FM;
using UnityEngine;

namespace Lannono.View.Fight
{
    public class DropFlag : Flag
    {
        DropItem _item;

        public static DropFlag Create(DropItem item)
        {
            GameObject obj = ResourceMgr.Instantiate("Prefabs/UI/Fight/UnitFlag");
            Transform root = Helper.UIRoot.Find("UICamera/UnitFlagRoot");
            obj.transform.SetParent(root);
            obj.transform.localScale = Vector3.one;
            DropFlag flag = new DropFlag();
            flag.InitGameObject(obj);
            // Init has to run before Start, because Start calls GetMount and GetName, and both
            // read _item.
            flag.Init(item);
            flag.Start();
            return flag;
        }


        public void Init(DropItem item)
        {
            _item = item;
        }


        protected override Transform GetMount()
        {
            return _item.transform;
        }

        protected override string GetName()
        {
            ItemData dItem = DataMgr.Wrapper.ItemHash.GetUnit(_item.LogicEntity.DataId);
            return DataMgr.Wrapper.Language.GetStr(dItem.name);
        }

        protected override string GetColor()
        {
            // Returns a language-table format string, which Flag.SetFlagColor fills with the item
            // name through string.Format.
            return DataMgr.Wrapper.Language.GetStr("ui_dropitem_name");
        }
    }
}
