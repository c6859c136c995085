/*
 * Static helpers for UI code: transform and RectTransform extensions, lookups that turn data-table
 * ids into localized or color-tagged strings, and queries on the main role's items, equips and
 * money. They also open item and role widgets, attach UI effects and convert screen positions to
 * design-space UI positions. Most name helpers check the id against an enum with Enum.IsDefined,
 * build a key such as "ui_attr_{name}", lowercase it and pass it to Language.GetStr, falling back
 * to an "unknown" key. The class keeps no mutable state of its own, and main-role data is read
 * through the MainRole property at each call.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Logic.Social;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lannono.UI.Culture.Item;
using Lannono.UI.Common;
using Lannono.UI.Culture.Role;
using Lannono.View.Base;

namespace Lannono.UI.Base
{
     public static class Utils
     {
         /// <summary>
         /// Pixels subtracted from the converted x in ScreenPosToUIPos, so every converted point is
         /// shifted left by 30 design units.
         /// </summary>
         public static readonly int ReserveSize = 30;
         /// <summary>
         /// Reads Helper.MainRole on each access rather than caching it, so helpers always see the
         /// current role object.
         /// </summary>
         private static Lannono.Logic.Culture.MainRole MainRole { get { return Helper.MainRole; } }
         //以ipod6的屏幕为标准缩放
         public static float BaseScreenWidth
         {
             get { return 1334; }
         }

         public static float BaseScreenHeight
         {
             get { return 750; }
         }

         public static T FindComponent<T>(this Transform tf,string name) where T:Component
         {
             // Transform.Find searches direct children unless name is a slash-separated path.
             Transform tfChild = tf.Find(name);
             if (tfChild == null)
             {
                 // Only a missing child is logged; a child without a T component returns null
                 // silently from GetComponent.
                 Debug.LogError(name + " is invalid!");
                 return null;
             }
             return tfChild.GetComponent<T>();
         }

         public static RectTransform RectTransform(this HotFixBase cp)
         {
             // The as-cast yields null when the object carries a plain Transform instead of a
             // RectTransform.
             return cp.transform as RectTransform;
         }

        public static RectTransform RectTransform(this Component cp)
        {
            return cp.transform as RectTransform;
        }

         public static void ResetTransform(this Transform tf)
         {
             // Resets local space only: zero position, unit scale and zero rotation relative to
             // the parent.
             tf.transform.localPosition = Vector3.zero;
             tf.transform.localScale = Vector3.one;
             tf.transform.localEulerAngles = Vector3.zero;
         }

         public static void ResetRectTransform(this Component c)
         {
             // Anchors 0..1 with zero offsets stretch the rect to fill its parent exactly, then
             // position and scale are reset.
             RectTransform rt = c.GetComponent<RectTransform>();
             rt.anchorMax = Vector3.one;
             rt.anchorMin = Vector3.zero;
             rt.offsetMin = Vector3.zero;
             rt.offsetMax = Vector3.zero;
             rt.localPosition = Vector3.zero;
             rt.localScale = Vector3.one;
         }

         public static void ResetRectTransform(this HotFixBase hfb)
        {
            // Same stretch-to-fill reset as the Component overload, reached through the
            // HotFixBase's transform.
            RectTransform rt = hfb.transform.GetComponent<RectTransform>();
             rt.anchorMax = Vector3.one;
             rt.anchorMin = Vector3.zero;
             rt.offsetMin = Vector3.zero;
             rt.offsetMax = Vector3.zero;
             rt.localPosition = Vector3.zero;
             rt.localScale = Vector3.one;
        }

         public static void SetParent(Transform parent, Transform child)
         {
             Lannono.View.Base.Utils.SetParent2(parent, child);
         }

         public static void DestroyChilds(Transform node)
         {
             // Each child is handed to WidgetHotFixMgr to destroy rather than destroyed directly.
             for (int i = 0; i < node.childCount; i++)
             {
                 var child = node.GetChild(i);
                 WidgetHotFixMgr.Instance.Destroy(child.gameObject);
             }
         }

        /// <summary>
        /// 根据职业类型得到中文职业名称
        /// </summary>
        public static string GetClassesName(int type)
        {
            // -1 means no job restriction and has its own text; an id missing from Career gives
            // the unknown text.
            if (type == -1)
            {
                return Language.GetStr("ui_joblimit_null");
            }
            var data = Career.GetUnit(type);
            if (data == null)
            {
                return Language.GetStr("ui_unknown");
            }
            return Language.GetStr(data.name);
        }

         //根据绑定类型获取绑定类型中文
         public static string GetBindTypeName(int nBindType = -1, bool bBind = false)
         {
             // bBind overrides the type: an already bound item shows the bound text whatever
             // nBindType is.
             if(bBind)
             {
                 return Language.GetStr("ui_bind_ibthasbind");
             }
             if (Enum.IsDefined(typeof(ItemBindType), (ItemBindType)nBindType))
             {
                 // The enum member name is lowercased into the key, so a member named X maps to
                 // "ui_bind_x"; undefined values, including the default -1 unless defined, fall
                 // through to the unknown text.
                 return Language.GetStr(string.Format("ui_bind_{0}", (ItemBindType)nBindType).ToLower());
             }
             return Language.GetStr("ui_bind_unknown");
         }

         public static bool IsEquipType(int type)
         {
             return type == (int)ItemType.EQUIP || type == (int)ItemType.JEWEL;
         }

         public static int GetItemClassify(int dataid)
         {
             var itemdata = ItemHash.GetUnit(dataid);
             // Unknown data ids report classify 0.
             if (null == itemdata)
                 return 0;
             return itemdata.classify;
         }

         public static int GetItemCountByDataId(this int dataId, bool bIncBind = true)
         {
             // An id missing from the equip table is counted from the item bag (no miss to log).
             // Otherwise it is counted from equips.
             if (null == EquipHash.GetUnit(dataId, false))
                 return MainRole.Items.GetCountByDataId(dataId, bIncBind);

             return MainRole.Equips.GetCountByDataId(dataId, bIncBind);
         }

         //获得装备的第一个穿戴位置
         public static int GetFirstWearPos(int dataid)
         {
             var equipData = EquipHash.GetUnit(dataid);
             // Uses only the first wear position; a missing equip row or an empty wear_part list
             // gives 0.
             return (equipData == null || equipData.wear_part.Count <= 0) ? 0 : equipData.wear_part[0];
         }

         //根据穿戴位置获得穿戴位置名称
         public static string GetWearPosName(int pos)
         {
             if (Enum.IsDefined(typeof(EquipWearPos), (EquipWearPos)pos))
             {
                 return Language.GetStr(string.Format("ui_wearpos_{0}", (EquipWearPos)pos).ToLower());
             }
             return Language.GetStr("ui_unknown");
         }

         public static string GetItemDescription(int dataid)
         {
            var itemData = ItemHash.GetUnit(dataid);
             // An unknown id yields an empty string, not the unknown text.
             if (null == itemData)
                 return "";
            string tmpStr = Language.GetStr(itemData.description);

             // Table text stores line breaks as the two characters backslash and n; they are
             // turned into real newlines here.
             return tmpStr.Replace("\\n", "\n");
         }

         public static string GetRefineVal(int rId, int rLv)
         {
             var refUpData = RefineUpgradeHash.GetUnit(rId, rLv);
             if (refUpData != null)
             {
                 return Language.GetStr(refUpData.desc);
             }
             // When no row exists for this refine id and level, the not-active text is returned
             // wrapped in the brown color format.
             return string.Format(Language.GetStr("ui_font_color_Brown"), Language.GetStr("ui_tips_refine_notactive"));
         }

         public static string GetRefineName(int rId, int rLv)
         {
             var refUpData = RefineUpgradeHash.GetUnit(rId, rLv);
             if (refUpData == null)
                 return string.Empty;
             // The name goes in the default color and the level in yellow; for rLv 3 the yellow
             // part is " 3" followed by the localized level word.
             return string.Format(Language.GetStr("ui_font_color_Defult"), Language.GetStr(refUpData.name)) + string.Format(Language.GetStr("ui_font_color_Yellow"), string.Format(" {0}{1}", rLv, Language.GetStr("ui_text_level")));
         }

         public static int GetItemEffectTypeByDataID(int dataid)
         {
            var itemData = ItemHash.GetUnit(dataid);
             if (itemData == null)
                 return 0;

             // Returns the effect type of the item row, or 0 for an unknown id.
             return itemData.effect.type;
         }

         //根据类型得到物品中文名称
         public static string GetItemTypeName(int type)
         {
             // The loop only tests whether type lies in 1..12; for such a type the key is
             // "ui_itemtype_{member}" lowercased, since typeof(ItemType).Name is "ItemType".
             for (int x = 1; x <= 12; x++ )
             {
                 if (x == type)
                 {
                     return Language.GetStr(string.Format("ui_{0}_{1}", typeof(ItemType).Name, (ItemType)type).ToLower());
                 }
             }
             return Language.GetStr("ui_unknown");
         }

         //根据属性类型和值获取属性中文
         public static string GetAttrValueStr(int type, string richText, int val = -1, bool notShow = false)
         {
             string szAttrVal = string.Empty;
             // val -1 means no value: the result is then an empty string, as it is for an
             // undefined attribute type.
             if (val != -1 && Enum.IsDefined(typeof(AttrType), (AttrType)type))
             {
                 string szType = ((AttrType)type).ToString();
                 szAttrVal = GetAttrStr(type, notShow);
                 // Enum names ending in Rate or Per are stored in hundredths of a percent: val
                 // 1250 is shown as "+12.50%".
                 if (szType.EndsWith("Rate") || szType.EndsWith("Per"))
                 {
                     szAttrVal += string.Format(richText, "+" + string.Format("{0:N2}%", val / 100f));
                 }
                 else
                 {
                     //值可能为负数
                     szAttrVal += string.Format(richText, "+" + val);
                 }
             }
             return szAttrVal;
         }

         public static string GetAttrStr(int type, bool notShow = false)
         {
             if (Enum.IsDefined(typeof(AttrType), (AttrType)type))
             {
                 if(notShow)
                 {
                     // notShow renders the attribute name in gray instead of the default color.
                     return string.Format(Language.GetStr("ui_font_color_Gray"), Language.GetStr(string.Format("ui_attr_{0}", (AttrType)type).ToLower()));
                 }
                 return string.Format(Language.GetStr("ui_font_color_Defult"), Language.GetStr(string.Format("ui_attr_{0}", (AttrType)type).ToLower()));
             }
             return string.Format(Language.GetStr("ui_font_color_Brown"), Language.GetStr("ui_unknown"));
         }

         public static string GetShortAttrStr(int type)
         {
             if (Enum.IsDefined(typeof(AttrType), (AttrType)type))
             {
                  string str = Language.GetStr(string.Format("ui_attr_{0}", (AttrType)type).ToLower());
                 // When the full localized name exceeds 8 characters the shorter "ui_shortattr_"
                 // text is used; it is not checked for length again.
                 if(str.Length > 8)
                 {
                     str = Language.GetStr(string.Format("ui_shortattr_{0}", (AttrType)type).ToLower());
                 }
                 return str;
             }
             return Language.GetStr("ui_unknown");
         }

         //根据dataid从资源表取icon
         public static Sprite GetItemIconByDataId(this int dataid)
         {
            var itemdata = ItemHash.GetUnit(dataid);
             if (itemdata != null)
             {
                 // Equip and jewel icons live in the Equip folder, all other items in the Item
                 // folder; an unknown id returns null.
                 if (IsEquipType(itemdata.classify))
                 {
                     return ResourceMgr.LoadSprite("Culture/Equip/Icon/" + itemdata.icon);
                 }
                 return ResourceMgr.LoadSprite("Culture/Item/Icon/" + itemdata.icon);
             }
             return null;
         }

         public static string GetCurrencyName(int type)
         {
             if (Enum.IsDefined(typeof(MoneyType), (MoneyType)type))
             {
                 return Language.GetStr(string.Format("ui_money_{0}", (MoneyType)type).ToLower());
             }
             return Language.GetStr("ui_unknown");
         }

        public static long GetCurrencyByType(int type)
        {
            var info = MainRole.RoleInfo;
            // Money is read from the role's money_infos; a missing list or type counts as 0, and
            // the first matching entry is used.
            if (info != null && info.money_infos != null)
            {
                var x = info.money_infos.Find(X => X.m_type == type);
                if (x == null)
                {
                    return 0;
                }
                return x.m_val;
            }
            return 0;
        }

         public static string GetShortCoinStr(long coin)
         {
             // Picks the largest unit that gives at least 1: 250000000 becomes "2.5" plus the yi
             // unit, 15000 becomes "1.5" plus the wan unit, 9999 stays "9999". The format keeps
             // one decimal at most.
             float f = (float)coin / 100000000;
             if (f >= 1)
             {
                 return f.ToString("0.#") + Language.GetStr("ui_unit_yi");
             }
             f = (float)coin / 10000;
             if (f >= 1)
             {
                 return f.ToString("0.#") +Language.GetStr("ui_unit_wan");
             }
             return coin.ToString();
         }

         //根据职业限定值判断是否符合条件
         public static bool IsJobLimitByJob(int nLimitJob)
         {
             // Returns true when the item is restricted for the player: -1 means any class may use
             // it, otherwise the class must equal the role's classes.
             if (nLimitJob == -1)
                 return false;
             if (nLimitJob != MainRole.RoleInfo.classes)
                 return true;
             return false;
         }

         //根据dataid判断物品是否符合职业限定条件
         public static bool IsJobLimitByDataId(int dataid)
         {
             var itemdata = ItemHash.GetUnit(dataid, true);
             // Same rule as IsJobLimitByJob, read from the item row; an unknown id counts as not
             // restricted.
             if (itemdata == null || itemdata.classes_limit == -1 || itemdata.classes_limit == MainRole.RoleInfo.classes)
                 return false;
             return true;
         }

         //根据物品色获得带有颜色代码的物品名
         public static string GetItemNameWithColor(string szName, int color)
         {
             string szColor = Lannono.Logic.Culture.Item.GetItemNameColorStr(color);
             // Produces a rich-text color tag around the name, using the color string Item maps
             // from the quality value.
             return "<color=" + szColor + ">" + szName + "</color>";
         }

         //判断装备或者物品能否被分解,用于玩家整理背包和提示
         public static bool CanBeDecompose(ulong id)
         {
             // Equips are checked before items; an id found in neither bag cannot be decomposed.
             if (MainRole.Equips.Gets().ContainsKey(id))
                 return MainRole.Equips.Get(id).CanBeDecompose();
             else if (MainRole.Items.Gets().ContainsKey(id))
                 return MainRole.Items.Get(id).CanBeDecompose();
             return false;
         }

        //打开添加获得界面
        public static void ShowGains(int data_id)
        {
            var item_data = ItemHash.GetUnit(data_id, true);
            // Items without gain sources, or unknown ids, open the item tips instead of the gains
            // widget.
            if(item_data == null || item_data.gains.Count == 0)
            {
                BagTips.Open((ulong)data_id, false, true, true);
                return;
            }
            var gains = Widget<GainsWidget>.Create("");
            gains.DataId = data_id;
            gains.SinkWidget(false);
        }

         public static Proto.FM.ItemData GetItemData(ulong id)
         {
             if (id == 0)
                 return null;

             // Looks up the instance id in items, then equips; otherwise the id is treated as a
             // data id and cast to int for the item table, so one argument accepts either kind. Id
             // 0 returns null.
             if(MainRole.Items.Gets().ContainsKey(id))
                 return MainRole.Items.Get(id).GetData();
             else if (MainRole.Equips.Gets().ContainsKey(id))
                 return MainRole.Equips.Get(id).GetData();
             return ItemHash.GetUnit((int)id);
         }

        //查看其他角色
        public static void ShowOtherRoleStatus(ulong roldId)
        {
            // Any open role top widget is destroyed first so only one set of role view widgets
            // exists.
            var t = Widget<OtherRoleTopWidget>.GetWidget();
            if (t != null)
                t.DestroyMyself();

            // The top widget is pushed as a layout and the tab widget sunk; both get the role id
            // before the view request is sent.
            var itw = Widget<OtherRoleTopWidget>.Create("Common/TopWidget");
            itw.RoleId = roldId;
            itw.PushLayout(false);

            var ltw = Widget<RoleTabWidget>.Create("Common/LeftTabWidget");
            ltw.RoleId = roldId;
            ltw.SinkWidget(false);

            // The request for the other role's data is sent after the widgets exist.
            MainRole.EquipBar.ReqViewOtherRole(roldId);
        }

        //获取装备的掉落模型
        public static GameObject GetEquipDropModel(EquipData dEquip)
        {
            return ResourceMgr.Instantiate("Prefabs/Drop/" + dEquip.drop);
        }

        
        //获取指定装备的模型资源路径
        static string GetEquipPath(EquipData dEquip, int gender)
         {
             string szPath = string.Empty;
             // Only the first wear part decides the path; a right-hand weapon uses its drop prefab
             // instead of a character model.
             if(dEquip.wear_part[0] != (int)EquipWearPos.WEAPONR)
             {
                 szPath = "Prefabs/Character/Equip/";

                 string szModel = dEquip.model;
                 string szWearPos = (EquipWearPos)dEquip.wear_part[0] + "";
                 if(dEquip.mount != 0 && gender == (int)RoleGender.FEMALE)
                 {
                     // For mounted equips the model suffix is swapped to match gender: _HM for
                     // male, _HF for female.
                     szModel = szModel.Replace("_HM", "_HF");
                 }
                 else if (dEquip.mount != 0 && gender == (int)RoleGender.MALE)
                 {
                     szModel = szModel.Replace("_HF", "_HM");
                 }
                 // The folder is the wear position's enum name minus its first three characters,
                 // with Left, Right, 1 and 2 removed so paired slots share one folder.
                 szPath += szWearPos.Substring(3);
                 szPath = szPath.Replace("Left", string.Empty);
                 szPath = szPath.Replace("Right", string.Empty);
                 szPath = szPath.Replace("1", string.Empty);
                 szPath = szPath.Replace("2", string.Empty);
                 szPath += "/" + szModel;
             }
             else
             {
                 szPath = "Prefabs/Drop/" + dEquip.drop;
             }

             return szPath;
         }

         //获取屏幕坐标
         public static Vector2 GetMousePointInScreen()
         {
             // Converts the current mouse position with the same rules as any screen position.
             return ScreenPosToUIPos(Input.mousePosition);
         }

         public static Vector2 ScreenPosToUIPos(Vector2 pos)
         {
             //PC平台操作的位置与设计的屏幕位置相差很大， 需要做一下转换，
             //设计分辨率为1334*750
             float fXDesign = BaseScreenWidth;
             //获取ui的水平缩放比
             float fUIScale = fXDesign / BaseScreenHeight;
             //获取当前屏幕宽高
             float fScreenWidth = Screen.width;
             // fUIScale is the design aspect 1334/750, about 1.779.
             float fScreenHeight = Screen.height;
             //计算当前屏幕的缩放比
             float fScreenScale = fScreenWidth / fScreenHeight;
             float fXResult = 0;
             float fYResult = 0;

             //如果ui缩放比大于当前屏幕缩放比，说明固定宽度，伸展高度
             if (fUIScale > fScreenScale)
             {
                 //求出设计的高度
                 fYResult = Screen.height * 1334 / Screen.width;
                 fXResult = 1334;
             }
             else     //固定高度， 伸展宽度
             {
                 //求出设计的宽度
                 fXResult = Screen.width * 750 / Screen.height;
                 fYResult = 750f;
             }
             // Scales each axis from screen pixels into design units, then shifts x by
             // ReserveSize: on 2048x1536 the point (1024,768) becomes (637,500).
             pos.x = pos.x * fXResult / fScreenWidth - Lannono.UI.Base.Utils.ReserveSize;
             pos.y = pos.y * fYResult / fScreenHeight;

             return pos;
         }

         //给单选的toggle设置动画显示效果
         public static void SetToggleChoiceFX(Toggle to, string FXpath)
         {
             var choice = to.transform.Find("choice");
             // When the "choice" child is missing, the message is logged and no effect is
             // created.
             if(choice == null)
             {
                 Debug.Log(to.name + "没有choice子节点");
                 return;
             }
             
             // The effect is parented under the choice node, so toggling that node shows or hides
             // it; each call adds another effect and listener.
             var go = ResourceMgr.Instantiate(FXpath);
             SetParent(choice, go.transform);
             // Hidden at first and then shown only while the toggle is on.
             choice.gameObject.SetActive(false);
             to.onValueChanged.AddListener(delegate(bool isOn)
             {
                 choice.gameObject.SetActive(isOn);
             });
         }

         //检查输入框字符,不得包含敏感词，是否带强制替换为*
         public static bool HaveSensitiveWords(InputField iput ,bool starMask = false)
         {
             // The returned text is compared with the input to detect a hit.
             string starStr = SensitiveWords.HaveSensitiveWords(iput.text, starMask);
             // Any difference between the filtered text and the input counts as a hit. With
             // starMask the text is replaced in place. Otherwise event ErrorTips reports it.
             if (string.Compare(starStr, iput.text) != 0)
             {
                 if (starMask)
                 {
                     iput.text = starStr;
                 }
                 else
                 {
                     EvtDispatcher.Dispatch((int)Logic.EvtType.ErrorTips, "ui_sensitiveword", 0UL);
                 }
                 return true;
             }
             return false;
         }

         /// <summary>
         /// 在ui上显示特效
         /// </summary>
        public static GameObject ShowUIEffect(GameObject ui, string fxName, float z = 0.01f)
        {
            // Loaded from the UI effects folder and stretched over the target rect.
            GameObject fx = ResourceMgr.Instantiate("Prefabs/FX/UI/" + fxName);
            var sizeDelta = ui.transform.RectTransform().sizeDelta;
            SetParent(ui.transform, fx.transform);
            RectTransform rt = fx.transform.RectTransform();
            rt.pivot = Vector2.one * 0.5f;
            // The z offset is applied first; anchoredPosition then resets x and y, so only the z
            // shift toward the camera remains.
            rt.localPosition = Vector3.back * z;
            rt.anchoredPosition = Vector2.zero;
            rt.anchorMax = Vector3.one;
            rt.anchorMin = Vector3.zero;
            rt.offsetMin = Vector3.zero;
            rt.offsetMax = Vector3.zero;
            return fx;
        }

         //获取怪物的列表
         public static List<Unit> GetUnits(string name = "Monsters")
         {
             var units = Singleton<Lannono.Logic.Fight.Scene>.Instance.Units();
             List<Unit> retUnits = new List<Unit>();
             foreach (var x in units)
             {
                 // Keeps units whose transform parent has exactly this name; the default picks
                 // units under a node named Monsters.
                 if (string.Compare(x.Transform.parent.name, name) == 0)
                 {
                     retUnits.Add(x);
                 }
             }
             return retUnits;
         }

         public static Sprite GetRoleHeadIcon(ulong roleID, bool enable = true)
        {
            // Gender and career come from the cached social info for the role.
            var info = SocialInfoHash.Get(roleID);
            int career = 0;
            career = info.career;
            return GetRoleHeadIcon(info.gender, career,enable);
        }

        public static Sprite GetRoleHeadIcon(int gender, int classes, bool enable = true)
        {
            var race = Career.GetUnit(classes, true);
            RoleGender roleGender = (RoleGender)gender;
            // A disabled head uses the same sprite name with a "_1" suffix.
            var s = enable ? string.Empty : "_1";
            // The sprite path is race name, underscore, gender name, taken from the Career row for
            // the class.
            return ResourceMgr.LoadSprite("Scene/Head/" + (RoleRace)race.race + "_" + roleGender + s);
        }

        public static Button GetGoButton(GameObject go)
        {
            Button btn = go.GetComponent<Button>();
            if (btn == null)
            {
                // Adds a Button when the object has none, so the caller always receives one.
                btn = go.AddComponent<Button>();
            }
            return btn;
        }

        public static void IsTopCanvasWidget(this Transform tf)
        {
            // Moves the transform onto the top canvas and stretches it to fill that canvas with a
            // centered pivot.
            SetParent(UIRoot.GetCanvas(CanvasLevel.Top), tf);
            tf.RectTransform().anchorMax = Vector2.one;
            tf.RectTransform().anchorMin = Vector2.zero;
            tf.RectTransform().pivot = Vector2.one * 0.5f;
            tf.RectTransform().offsetMin = Vector3.zero;
            tf.RectTransform().offsetMax = Vector3.zero;
        }

        public static void SetBtnBlueGray(Button btn, bool bGray)
        {
            if (btn == null)
                return;
            if (bGray)
            {
                // Both button helpers only swap the Image sprite; a null button is ignored.
                btn.GetComponent<Image>().sprite = ResourceMgr.LoadSprite("Common/Button/icon_btn_gray");
            }
            else
            {
                btn.GetComponent<Image>().sprite = ResourceMgr.LoadSprite("Common/Button/icon_btn_blue");
            }
        }

        public static void SetBtnRedGray(Button btn, bool bGray)
        {
            if (btn == null)
                return;
            if (bGray)
            {
                btn.GetComponent<Image>().sprite = ResourceMgr.LoadSprite("Common/Button/icon_btn_gray");
            }
            else
            {
                btn.GetComponent<Image>().sprite = ResourceMgr.LoadSprite("Common/Button/icon_btn_red");
            }
        }

        public static long CheckMoney(Proto.CS.MoneyType moneyType)
        {
            long num = 0;
            // Unlike GetCurrencyByType, the last matching entry wins and money_infos is not
            // null-checked.
            foreach (var m in MainRole.RoleInfo.money_infos)
            {
                if (m.m_type == (int)moneyType)
                {
                    num = m.m_val;
                }
            }
            return num;
        }

         //通过铺平递归，获取transform下的所有的ts组件
         public static void GetComponentsInChildren<T>(Transform transform, List<T> ts)
         {
             // Depth-first pre-order walk: the node itself is tested before its children, and
             // matches are appended to the caller's list without clearing it.
             T tt = transform.GetComponent<T>();
             if(tt != null)
             {
                 ts.Add(tt);
             }

             for(int i = 0; i < transform.childCount; i++)
             {
                 // Transform children include inactive ones, so inactive objects are visited too.
                 GetComponentsInChildren<T>(transform.GetChild(i), ts);
             }
         }

         //检查元宝是否足够
        public static bool CheckBindGold(int price, int num = 1)
         {
            long curNum = 0;
            // The bind-gold balance (type 4, the price type BuyItemPanel checks here). When several
            // entries share the type, the last one wins. With none, the balance counts as 0.
            foreach (var m in MainRole.RoleInfo.money_infos)
            {
                if (m.m_type == (int)MoneyType.MtCoupon)
                {
                    curNum = m.m_val;
                }
            }
            // Total cost is unit price times count.
            long xNeedNum = price * num;

            if (curNum < xNeedNum)
            {
                // The GoldToBindGold value is in thousandths: 1500 gives a rate of 1.5.
                float extirpateRate = MiscHash.GetUnit("GoldToBindGold", true).value / 1000f;
                // The shortfall divided by the rate is rounded up: shortfall 100 at rate 1.5 is
                // 66.67, which becomes 67.
                float val = (xNeedNum - curNum) / extirpateRate;
                long result = (long)val;
                if (result < val)
                {
                    result++;
                }
                // Event 10110 carries the rounded-up amount; the check then reports failure.
                EvtDispatcher.Dispatch(10110, result, 0UL);
                return false;
            }
            return true;
        }
     }
}
