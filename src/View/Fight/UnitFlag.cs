/*
 * Places a name flag above a fight unit. Create instantiates the flag prefab under the UI's
 * UnitFlagRoot, then builds T and calls InitGameObject, Init and Start in that order. Init has to
 * come before Start so _unit is set when the flag asks for its name and mount. GetName also
 * records a width estimate in _nameCount.
 */
using UnityEngine;
using Lannono.Logic;
using Lannono.Base;
using Lannono.Proto;
using Lannono.DataMgr;

namespace Lannono.View.Fight
{
    public class UnitFlag : Flag
    {
        protected Unit _unit;
        protected int _nameCount;

        public static Flag Create<T>(Unit unit) where T : UnitFlag, new()
        {
            GameObject g = ResourceMgr.Instantiate("Prefabs/UI/Fight/UnitFlag");
            var root = global::Helper.UIRoot.Find("UICamera/UnitFlagRoot");
            g.transform.SetParent(root);
            g.transform.localScale = Vector3.one;

            T t = new T();
            t.InitGameObject(g);
            t.Init(unit);
            t.Start();

            return t;
        }

        protected override string GetName()
        {
            string str = _unit.LogicEntity.Name();

            int count = 0; //中文字符
            int count1 = 0; //英文数字符数

            // Only the first half of the string is examined: characters above 127 count as one
            // unit, and ASCII characters as half a unit, rounded up. Example: for "abcd" the loop
            // sees 2 ASCII characters, which gives (0 + 1 + 1) * 5 = 10.
            for (int i = 0; i < str.Length / 2; i++)
            {
                if (str[i] > 127)
                {
                    count++;
                }
                else
                {
                    count1++;
                }
            }

            _nameCount = (count + (count1 / 2f * 10 % 10 > 0 ? count1 / 2 + 1 : count1 / 2) + 1) * 5;

            return str;
        }

        public void Init(Unit unit)
        {
            _unit = unit;
            OnInit();
        }

        protected virtual void OnInit()
        {
        }

        protected override Transform GetMount()
        {
            UnitMount mountKind = UnitMount.Head;
            // The enum value's name is used as the child name. Transform.Find returns null if the
            // model has no direct child with that name.
            return _unit.ModelTf.Find(mountKind.ToString());
        }
    }
}
