/*
 * Builds the gem-selection panels for adding, upgrading and randomizing an equipment refinement,
 * plus a tooltip that shows one refinement's name, level, description and icon. The generic base
 * listens for dispatcher events that change the equipment id or the refine info, and each change
 * runs OnRefresh. OnRefresh gathers gems from the main role's inventory filtered by effect type,
 * lets the subclass reshape that list in GetGems, then rebuilds the grid under a toggle group
 * padded to ten slots. The chosen gem lives in _selectGem, which both LoadGrids and the grid click
 * callback set, and the action button reads it in the subclass's OnCompulsionClicked before
 * sending a request. InitGemGrid filters by _widgetType, which only Init sets.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Equip
{
    //!< 五彩石
    public class RefineGemsWidget<T> : Widget<T> where T : RefineGemsWidget<T>, new()
    {
        //!< 装备Id
        public ulong _equipID;
        protected Text _fight;
        //!< 五彩石容器
        protected Transform _gems;
        //!< 当前选中的五彩石
        protected DataIdCount _selectGem;
        //!< 当前modle类型
        public ItemEffectType _widgetType;
        //!< 操作按钮
        protected Button _CompulsionBtn;
        //!< 精炼信息
        protected RefineInfo _refineinfo;
        //!< 道具不足时自动刷新的精炼数据
        protected DataIdCount _refineDirectDic;
        //!< 当前精炼数据的索引
        protected int _indexRefine;

        //!< 注册监听
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            // Subscribes to the server results of the new, upgrade and random refine requests.
            registerCmds.AddRange(new List<int>()
            {
                    (int)Hades.Proto.S_GS.Command.GS_REFINE_NEW_RESULT,
                    (int)Hades.Proto.S_GS.Command.GS_REFINE_UPGRADE_RESULT,
                    (int)Hades.Proto.S_GS.Command.GS_REFINE_RANDOM_RESULT
            });
        }

        public override void Awake()
        {
            _fight = Utils.FindComponent<Text>(transform, "fight/Text_value");

            _gems = transform.Find("bg/Gems");
            _CompulsionBtn = Utils.FindComponent<Button>(transform, "btnCompulsion");
            // The caption comes from GetBtnTitle, so each subclass supplies its own localization
            // key; the base returns an empty key.
            Utils.FindComponent<Text>(transform, "btnCompulsion/Text").text = Language.GetStr(GetBtnTitle());
            _refineDirectDic = new DataIdCount();
            // The data id is read from the misc table entry "refineUpgradeItemId"; the count is
            // left unset.
            _refineDirectDic.data_id = MiscHash.GetUnit("refineUpgradeItemId").value;
            // -1 means no refine index has been resolved yet; SetIndexRefine overwrites it.
            _indexRefine = -1;
            _equipID = 0;
            _refineinfo = null;
            // These four handlers must match the removals in OnDestroy, because the dispatcher
            // keeps the delegates.
            EvtDispatcher.Register((ushort)Hades.Proto.CS.ClientCmd.CLIENT_REFINE_INFO, SetRefineInfo);
            EvtDispatcher.Register((ushort)Hades.Proto.CS.ClientCmd.CLIENT_SELECT_REFINE, SetEquip);
            EvtDispatcher.Register((ushort)Hades.Proto.CS.ClientCmd.CLIENT_REFINE_DELETE, RefineDelete);
            EvtDispatcher.Register((ushort)Hades.Proto.CS.ClientCmd.CLIENT_SET_REFINE_ID, InitSetID);
        }


        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((ushort)Hades.Proto.CS.ClientCmd.CLIENT_REFINE_INFO, SetRefineInfo);
            EvtDispatcher.Remove((ushort)Hades.Proto.CS.ClientCmd.CLIENT_SELECT_REFINE, SetEquip);
            EvtDispatcher.Remove((ushort)Hades.Proto.CS.ClientCmd.CLIENT_REFINE_DELETE, RefineDelete);
            EvtDispatcher.Remove((ushort)Hades.Proto.CS.ClientCmd.CLIENT_SET_REFINE_ID, InitSetID);
        }

        /// <summary>
        /// Only a different equipment id does any work: the cached refine info belonged to the old
        /// equipment, so it is dropped before the panel rebuilds.
        /// </summary>
        private void SetEquip(object obj)
        {
            if (_equipID != (ulong)obj)
            {
                _equipID = (ulong)obj;
                _refineinfo = null;
                OnRefresh();
            }
        }

        /// <summary>
        /// Same behaviour as SetEquip, but bound to CLIENT_SET_REFINE_ID.
        /// </summary>
        private void InitSetID(object obj)
        {
            if (_equipID != (ulong)obj)
            {
                _equipID = (ulong)obj;
                _refineinfo = null;
                OnRefresh();
            } 
        }

        /// <summary>
        /// The payload is cast with as, so any other type leaves _refineinfo null, which the
        /// upgrade panel treats as no refinement chosen.
        /// </summary>
        private void SetRefineInfo(object obj)
        {
            _refineinfo = obj as RefineInfo;
            OnRefresh();
        }

        /// <summary>
        /// Only clears the cache; the panel is not redrawn until another event arrives.
        /// </summary>
        private void RefineDelete(object obj)
        {
            _refineinfo = null;
        }

        /// <summary>
        /// Finds the entry in the equipment's refine list whose data id matches _refineinfo, then
        /// stores its position and swaps _refineinfo for that list entry. If several entries match,
        /// the last one wins; if none match, _indexRefine keeps its earlier value. The caller
        /// checks that _refineinfo is non-null first.
        /// </summary>
        protected void SetIndexRefine()
        {
            List<RefineInfo> refineinfos = Helper.MainRole.Equips.Get(_equipID, true).EquipSpecInfo.refine_infos;
            for (int i = 0; i < refineinfos.Count; i++)
            {
                if (refineinfos[i].data_id == _refineinfo.data_id)
                {
                    _indexRefine = i;
                    _refineinfo = refineinfos[i];
                }
            }
        }

        protected override void OnRefresh()
        {
            var equip = Helper.MainRole.Equips.Get(_equipID, false);
            // isbig is true when the equipment is not found; otherwise it copies the equipment's
            // is_bind flag, which decides whether bound gems are counted.
            bool isbig = equip != null ? equip.ItemInfo.is_bind : true;

            InitGemGrid(isbig);
        }

        /// <summary>
        /// Sets state before the panel is shown; clearing the selection lets LoadGrids select the
        /// first gem.
        /// </summary>
        public void Init(ulong item, RefineInfo refineInfo, ItemEffectType  type)
        {
            _widgetType = type;
            _equipID = item;
            _refineinfo = refineInfo;
            _selectGem = null;
        }
        
        public override void Start()
        {
            base.Start();
            // The listener is added in Start, after Awake has found the button.
            _CompulsionBtn.onClick.AddListener(OnCompulsionClicked);
        }
        
        protected virtual string GetBtnTitle()
        {
            return string.Empty;
        }

        /// <summary>
        /// Shared checks: with no gem selected, a prompt asks the player to choose one; with zero
        /// owned, the gain-source widget opens for that gem. It sends nothing and returns no
        /// result, so overrides must test _selectGem again before continuing.
        /// </summary>
        protected virtual void OnCompulsionClicked()
        {
            if (_selectGem == null)
            {
                Lannono.UI.Common.PromptBoxMgr.Open(Language.GetStr("ui_refine_choosegem"));
                return;
            }

            if (_selectGem.count == 0)
            {
                var gainshow = Widget<GainsWidget>.Create("");
                gainshow.DataId = _selectGem.data_id;
                gainshow.SinkWidget();
                return;   
            }
        }

        /// <summary>
        /// 初始化五彩石栏位
        /// </summary>
        protected void InitGemGrid(bool bIncBind)
        {
            // Zero means no equipment is chosen, so the grid keeps whatever it showed before.
            if (_equipID == 0)
                return;

            List<DataIdCount> gems;
            // Filters by _widgetType first; GetGems may then append to, clear or replace the list.
            GetGemsByEffectType(out gems, ItemType.HandbookRefine, _widgetType, bIncBind);
            GetGems(bIncBind, gems);
            LoadGrids(gems, SelectGem);

        }

        /// <summary>
        /// 按照特效获取五彩石
        /// </summary>
        protected void GetGemsByEffectType(out List<DataIdCount> gems, ItemType it, ItemEffectType iet,bool bIncBind)
        {
            gems = new List<DataIdCount>();
            Helper.MainRole.Items.GetItemsByClassify(ref gems, (int)it, false);
            // The index advances only when an item is kept, because Remove shifts the later items
            // down. Example: with [A Refine, B other, C Refine], B is removed at i = 1, and C
            // moves to index 1 and is checked before i moves on.
            for (int i = 0; i < gems.Count;)
            {
                if ((ItemEffectType)Utils.GetItemEffectTypeByDataID(gems[i].data_id) != iet)
                {
                    gems.Remove(gems[i]);
                    continue;
                }
                // The count is overwritten with the total from Utils.GetItemCountByDataId, which
                // includes bound items when bIncBind is true.
                gems[i].count = Utils.GetItemCountByDataId(gems[i].data_id, bIncBind);
                i++;
            }
        }

        /// <summary>
        /// 栏位里面显示的五彩石
        /// </summary>
        protected virtual void GetGems(bool bIncBind, List<DataIdCount> gems) { }
        
        //!< 加载五彩石栏位
        protected virtual void LoadGrids(List<DataIdCount> gems, Action<DataIdCount> callBack)
        {
            // The old grids are destroyed before the rebuild.
            Utils.DestroyChilds(_gems);
            bool hasSelect = false;
            foreach (var it in gems)
            {
                var grid = Widget<RefineGemGridWidget>.Create("");
                Utils.SetParent(_gems, grid.transform);
                grid.Init(it);
                grid.OnGridClickEvent = callBack;
                Toggle toggle = Utils.FindComponent<Toggle>(grid.transform, "toggle");
                toggle.group = _gems.GetComponent<ToggleGroup>();
                // Only one toggle is turned on. With nothing selected, the first gem becomes the
                // selection. Otherwise, the gem with the previously selected data id is checked.
                // If that gem is not in the list, no toggle is on and _selectGem keeps its old
                // value.
                if (!hasSelect)
                {
                    if (_selectGem == null)
                    {
                        _selectGem = it;
                        toggle.isOn = true;
                        hasSelect = true;
                        continue;
                    }

                    if (_selectGem.data_id == it.data_id)
                    {
                        toggle.isOn = true;
                        hasSelect = true;
                        continue;
                    }
                }
                toggle.isOn = false;
               
            }

            // Pads the grid with empty slots so at least ten show; for example, 3 gems add 7.
            // Padding grids get no Init or click callback.
            if (gems.Count < 10)
            {
                for (int i = 0; i < 10 - gems.Count; i++)
                {
                    var grid = Widget<RefineGemGridWidget>.Create("");
                    Utils.SetParent(_gems, grid.transform);
                }
            }
        }

        /// <summary>
        /// Click callback from each grid; it only records the gem and does not refresh.
        /// </summary>
        protected virtual void SelectGem(DataIdCount gem)
        {
            _selectGem = gem;
        }


        //!< tips
        protected void ShowTips(bool show)
        {
            // The upgrade panel's button reads the active state of this Tip object.
            transform.Find("Tip").gameObject.SetActive(show);
        }
    }

    //!< 新增精炼
    public class RefineNewWidget : RefineGemsWidget<RefineNewWidget>
    {
        protected override string GetBtnTitle()
        {
            return "ui_refine_new";
        }

        /// <summary>
        /// Replaces the list with one gem chosen by how many refinements the equipment already has,
        /// indexing Refine-type gems in the order GetItemsByClassify returned them. Example: 0 done
        /// gives dataids[0], 2 gives dataids[2], 3 also gives dataids[2], and 4 or more gives
        /// dataids[3]. The selection is cleared so LoadGrids selects this gem.
        /// </summary>
        protected override void GetGems(bool bIncBind, List<DataIdCount> gems)
        {
            gems.Clear();
            List<DataIdCount> dataids;

            GetGemsByEffectType(out dataids, ItemType.HandbookRefine, ItemEffectType.Refine, bIncBind);
            int completedNum = Helper.MainRole.Equips.Get(_equipID, true).EquipSpecInfo.refine_infos.Count;
            if (completedNum < 3)
            {
                gems.Add(dataids[completedNum]);
            }
            else if (completedNum == 3)
            {
                gems.Add(dataids[2]);
            }
            else
            {
                gems.Add(dataids[3]);
            }
            _selectGem = null;
        }

        protected override void OnCompulsionClicked()
        {
            base.OnCompulsionClicked();
            // Repeats the base checks, because the base returns without telling the caller it
            // stopped.
            if (_selectGem == null || _selectGem.count == 0)
                return;

            var equip = MainRole.Equips.Get(_equipID);

            var data = equip.GetEquipData();
            // Once the refine count reaches the equipment data's max_refine_num, an error
            // notification with a fixed code is dispatched locally and no request is sent.
            if (equip.EquipSpecInfo.refine_infos.Count >= data.max_refine_num)
            {
                EvtDispatcher.Dispatch((ushort)Hades.Proto.S_GS.Command.RC_ERROR_NOTIFY, (Hades.Proto.CS.ErrorCode)261);
                return;
            }
            Helper.MainRole.Refine.RefineNewReq(_equipID, _selectGem.data_id);
        }

        private enum GemType
        {
            RedGem = 0,
            Diamond,
            SacredGems
        }
    }
    //!< 升级精炼
    public class RefineUpgradeWidget : RefineGemsWidget<RefineUpgradeWidget>
    {
        protected override string GetBtnTitle()
        {
            return "ui_refine_upgrade";
        }

        /// <summary>
        /// The tip shows when equipment is chosen but no refinement is selected;
        /// OnCompulsionClicked does nothing while it is visible.
        /// </summary>
        protected override void OnRefresh()
        {
            base.OnRefresh();
            if (_equipID != 0)
            {
                ShowTips(_refineinfo == null);
            }
        }

        /// <summary>
        /// Without refine info, every upgrade-level gem is kept. With refine info, a gem stays only
        /// if its effect value is above the current level and no higher than max_refine_level.
        /// Example: level 2 and max 5 keep values 3, 4 and 5. At max level the list is emptied
        /// first. Removing the selected gem also clears _selectGem.
        /// </summary>
        protected override void GetGems(bool bIncBind, List<DataIdCount> gems)
        {
            List<DataIdCount> dataids;

            GetGemsByEffectType(out dataids, ItemType.HandbookRefine, ItemEffectType.RefineUpgradeLv, bIncBind);

            if (_refineinfo != null)
            {
                EquipData equip_hash = Helper.MainRole.Equips.Get(_equipID, true).GetEquipData();
                if (_refineinfo.level == equip_hash.max_refine_level)
                    dataids.Clear();

                for (int i = 0; i < dataids.Count; )
                {
                    ItemData item = ItemHash.GetUnit(dataids[i].data_id);
                    if (item.effect.val <= _refineinfo.level || item.effect.val > equip_hash.max_refine_level)
                    {
                        if (_selectGem != null && _selectGem.data_id == dataids[i].data_id)
                            _selectGem = null;
                        dataids.Remove(dataids[i]);
                        continue;
                    }
                    i++;
                } 
            }

            // Appends rather than replaces, so these gems follow whatever the base filter by
            // _widgetType put in the list.
            gems.AddRange(dataids);
        }

        protected override void OnCompulsionClicked()
        {
            // The base checks are not called here, so a gem with a zero count is not stopped on
            // the client.
            if (!transform.Find("Tip").gameObject.activeSelf)
            {
                if (_selectGem == null)
                    return;
                ItemData itemHash = ItemHash.GetUnit(_selectGem.data_id);
                EquipData equipHash =MainRole.Equips.Get(_equipID).GetEquipData();
                // Localized error keys are dispatched for a gem above the equipment's max refine
                // level, or one equal to the current level.
                if (itemHash.effect.type == (int)ItemEffectType.RefineUpgradeLv)
                {
                    if (itemHash.effect.val > equipHash.max_refine_level)
                    {
                        EvtDispatcher.Dispatch((ushort)Hades.Proto.CS.ClientCmd.CLIENT_REFINE_ERROR, "ui_refine_cannotusebiglv");
                        return;
                    }
                    else if (_refineinfo != null && itemHash.effect.val == _refineinfo.level)
                    {
                        EvtDispatcher.Dispatch((ushort)Hades.Proto.CS.ClientCmd.CLIENT_REFINE_ERROR, "ui_refine_cannotuseequalitylv");
                        return;
                    } 
                }
                // A request is sent only with refine info, after SetIndexRefine turns it into a
                // position in the equipment's refine list.
                if (_refineinfo != null)
                {
                    SetIndexRefine();
                    Helper.MainRole.Refine.RefineUpgradeReq(_equipID, _selectGem.data_id, _indexRefine);
                }
            }
        }

    }

    //!< 随机精炼
    public class RefineRandomWidget : RefineGemsWidget<RefineRandomWidget>
    {
        protected override string GetBtnTitle()
        {
            return "ui_refine_random";
        }

        protected override void OnCompulsionClicked()
        {
            // With no gem selected, this returns silently instead of showing the base prompt.
            if (_selectGem == null)
                return;
            if (_selectGem.count == 0)
            {
                var gainshow = Widget<GainsWidget>.Create("");
                gainshow.DataId = _selectGem.data_id;
                gainshow.SinkWidget();
                return;
            }

            // Sends the upgrade request with index 0 and the chosen gem's data id.
            Helper.MainRole.Refine.RefineUpgradeReq(_equipID, _selectGem.data_id,0);
        }

    }
}

namespace Lannono.UI.Culture.Equip
{
    public class RefineInfoTipsWidget : Widget<RefineInfoTipsWidget>
    {
        public void Init(RefineInfo refineInfo)
        {
            // Looks up the RefineUpgradeHash row by data id and level, then fills name, type
            // label, level, description and the icon under Culture/Equip/Refine/. Example: level 3
            // shows "3" followed by the localized level suffix.
            RefineUpgradeData refineinfo = Hades.DataMgr.Wrapper.RefineUpgradeHash.GetUnit(refineInfo.data_id,refineInfo.level, false);

            //!< 名称
            Utils.FindComponent<Text>(transform, "refineName").text = GetStr(refineinfo.name);
            //!< 类型
            Utils.FindComponent<Text>(transform, "itemtype").text = GetStr("ui_tips_refineinfo");
            //!< 等级
            Utils.FindComponent<Text>(transform, "limitlv").text = refineinfo.level.ToString() + GetStr("ui_text_level");
            //!< 描述
            Utils.FindComponent<Text>(transform, "desc").text = GetStr(refineinfo.desc);
            //!< 图标
            string path = "Culture/Equip/Refine/" + Hades.DataMgr.Wrapper.RefineUpgradeHash.GetUnit(refineInfo.data_id, refineInfo.level, false).icon;
            Utils.FindComponent<Image>(transform, "icon").sprite = Lannono.Base.ResourceMgr.LoadSprite(path);
        }

        private string GetStr(string strinfo)
        {
            return Language.GetStr(strinfo);
        }

    }
}
