/*
 * Shows the refine panel for one equip of the main role. The panel has a row of refine slots, a
 * line of property text for each slot, the equip's name and class limit, and a rotating model
 * preview. The equip is chosen through dispatched events: RefineSetID switches at once when the ID
 * differs, RefineInitSetID stores an ID that the next Update applies, and RefineDelete redraws the
 * current equip. Each of these paths clears the chosen refine, resets the slots through
 * SetBgFocusPos and then redraws through OnRefresh, which picks either the filled view or the
 * empty view. Clicking a slot records that refine so a later redraw can keep it selected, and
 * holding a slot shows a tip widget until the press is released.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Proto.Com;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;

namespace Lannono.UI.Culture.Equip
{
    public class RefineWidget : Widget<RefineWidget>
    {
        private Transform _fxTf;
        private RawImage _model;
        private EquipToRawImage _equipToRawImage;
        private Transform _refines;
        private Transform _tip;
        private Text _itemName;
        private Text _jobLimit;
        private Text _job;
        private Transform _propertyPos;
        private RefineInfoTipsWidget _rtw;
        /// <summary>
        /// ID of the equip on show. It starts at 0, and any ID not found in the main role's equips
        /// gives the empty view.
        /// </summary>
        public ulong _equipID;
        /// <summary>
        /// The refine picked by a slot click. Its data_id is copied into _refineChooseInfoID, which
        /// ShowEquipRefine matches against each slot's refine to restore the selection. Every equip
        /// change and every delete sets this back to null.
        /// </summary>
        public RefineInfo _refineChooseInfo;
        private List<RefineGridWidget> _refineGrids;
        private List<Text> _refinePropertys;
        private int _refineChooseInfoID;
        /// <summary>
        /// Set by InitSetID and consumed once by Update, which then applies _initEquipID.
        /// </summary>
        private bool _isInit;
        private ulong _initEquipID;

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int> { 2620, 2624, 2622 });
        }

        public override void Awake()
        {
            _equipID = 0ul;
            _initEquipID = 0ul;
            _refineChooseInfoID = 0;
            _refineChooseInfo = null;
            // The ui_refine effect is started once here. FixedSet and NoEquipSelect only show or
            // hide its object afterwards.
            _fxTf = transform.Find("bg/refineInfos/bg/fx");
            var effectData = DataMgr.Wrapper.UiEffectHash.GetUnit("ui_refine", true);
            Utils.ShowUIEffect(_fxTf.gameObject, effectData.fx_path, 10f);
            _model = Utils.FindComponent<RawImage>(transform, "bg/refineInfos/bg/model");
            _equipToRawImage = new EquipToRawImage();
            _refines = transform.Find("bg/refineInfos/bg/Refines");
            _tip = transform.Find("bg/refineInfos/bg/Tip");
            Utils.FindComponent<Text>(_tip, "Text").text = DataMgr.Wrapper.Language.GetStr("ui_upgrade_putin");
            _propertyPos = transform.Find("bg/refineInfos/propertyPos");
            _itemName = Utils.FindComponent<Text>(transform, "bg/refineInfos/itemName");
            _jobLimit = Utils.FindComponent<Text>(transform, "bg/refineInfos/jobLimit");
            _jobLimit.text = string.Format(DataMgr.Wrapper.Language.GetStr("ui_font_color_Defult"), DataMgr.Wrapper.Language.GetStr("ui_joblimit"));
            _job = Utils.FindComponent<Text>(transform, "bg/refineInfos/jobLimit/content");
            Utils.FindComponent<Text>(transform, "bg/needBg/need").text = string.Format(DataMgr.Wrapper.Language.GetStr("ui_font_color_Blue"), DataMgr.Wrapper.Language.GetStr("ui_text_need"));
            _refineGrids = new List<RefineGridWidget>();
            _refinePropertys = new List<Text>();
            _isInit = false;
            // Needs _refines, _propertyPos and both lists to be set up above before it runs.
            CreateRefineGrid();
            // OnDestroy removes these handlers by passing new delegates. C# delegate equality
            // compares target and method, so those delegates match the ones registered here.
            Lannono.Base.EvtDispatcher.Register((int)Logic.EvtType.RefineGridClick, new Action<object>(OnGrideChoice), 0ul);
            Lannono.Base.EvtDispatcher.Register((int)Logic.EvtType.RefineSetID, new Action<object>(SetEquip), 0ul);
            Lannono.Base.EvtDispatcher.Register((int)Logic.EvtType.RefineDelete, new Action<object>(RefineDelete), 0ul);
            Lannono.Base.EvtDispatcher.Register((int)Logic.EvtType.RefineInitSetID, new Action<object>(InitSetID), 0ul);
            // Adds this widget to the update loop, which Update needs for the deferred init.
            WidgetHotFixMgr.Instance.AddToUpdate(this);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            _equipToRawImage.Clear();
            Lannono.Base.EvtDispatcher.Remove((int)Logic.EvtType.RefineGridClick, new Action<object>(OnGrideChoice), 0ul);
            Lannono.Base.EvtDispatcher.Remove((int)Logic.EvtType.RefineSetID, new Action<object>(SetEquip), 0ul);
            Lannono.Base.EvtDispatcher.Remove((int)Logic.EvtType.RefineDelete, new Action<object>(RefineDelete), 0ul);
            Lannono.Base.EvtDispatcher.Remove((int)Logic.EvtType.RefineInitSetID, new Action<object>(InitSetID), 0ul);
        }

        private void CreateRefineGrid()
        {
            // Creates one grid widget per placeholder child, in child order, so grid index i is
            // refine slot i. The shared ToggleGroup lets only one slot be on at a time.
            for (int i = 0; i < _refines.childCount; i++)
            {
                RefineGridWidget grid = Widget<RefineGridWidget>.Create("Culture/Item/RefineGridWidget");
                Utils.SetParent(_refines.GetChild(i), grid.transform);
                grid.gameObject.GetComponent<RectTransform>().sizeDelta = _refines.GetChild(i).GetComponent<RectTransform>().sizeDelta;
                grid.gameObject.GetComponent<Toggle>().group = _refines.GetComponent<ToggleGroup>();
                _refineGrids.Add(grid);
            }

            // Creates one text per property anchor, and anchors 2 and 5 use the second prefab.
            // SetBgFocusPos and ShowEquipRefine index this list with grid indices, so it needs at
            // least as many entries as there are grids.
            for (int i = 0; i < _propertyPos.childCount; i++)
            {
                string prefabName = (i == 2 || i == 5) ? "RefineInfoText2" : "RefineInfoText";
                GameObject textObj = Lannono.Base.ResourceMgr.Instantiate("Prefabs/UI/Culture/Equip/" + prefabName);
                Utils.SetParent(_propertyPos.GetChild(i), textObj.transform);
                _refinePropertys.Add(textObj.GetComponent<Text>());
            }
        }

        public override void Update()
        {
            // Applies the ID stored by InitSetID here rather than in the handler. Unlike SetEquip,
            // it redraws even when the ID is unchanged. Clearing the flag makes it run once per
            // request.
            if (gameObject != null && _isInit)
            {
                _refineChooseInfo = null;
                _equipID = _initEquipID;
                SetBgFocusPos();
                OnRefresh();
                _isInit = false;
            }
        }

        private void InitSetID(object obj)
        {
            _isInit = true;
            _initEquipID = (ulong)obj;
        }

        private void RefineDelete(object obj)
        {
            _refineChooseInfo = null;
            SetBgFocusPos();
            OnRefresh();
        }

        private void SetEquip(object obj)
        {
            // An event with the current ID is ignored, so repeating it keeps the current selection
            // and slots.
            if (_equipID != (ulong)obj)
            {
                _refineChooseInfo = null;
                _equipID = (ulong)obj;
                SetBgFocusPos();
                OnRefresh();
            }
        }

        private void SetBgFocusPos()
        {
            // Clears every slot and text first, so slots beyond the new equip's refine count stay
            // blank.
            for (int i = 0; i < _refineGrids.Count; i++)
            {
                _refineGrids[i].Reset();
                _refinePropertys[i].text = string.Empty;
            }

            // This calls Get with true while ShowEquipRefine's FixedSet calls it with false. It
            // runs before InitRefineAttributeGrid checks that the equip exists, so an equip ID
            // that does not resolve is treated as having no entries.
            List<RefineInfo> refineInfos = Helper.MainRole.Equips.Gets().ContainsKey(_equipID) ? Helper.MainRole.Equips.Get(_equipID, true).EquipSpecInfo.refine_infos : new List<RefineInfo>();
            // Turns on the slot of the last existing refine, or the first slot when there is none.
            // For example, three refines turn on grid index 2.
            if (refineInfos.Count > 0)
            {
                _refineGrids[refineInfos.Count - 1].gameObject.GetComponent<Toggle>().isOn = true;
                return;
            }
            _refineGrids[0].gameObject.GetComponent<Toggle>().isOn = true;
        }

        private void OnGrideChoice(object obj)
        {
            // The click is ignored while the widget is inactive or the object is null, so a hidden
            // panel keeps its stored choice.
            if (IsActive && obj != null)
            {
                RefineInfo info = obj as RefineInfo;
                _refineChooseInfoID = info.data_id;
                _refineChooseInfo = info;
            }
        }

        protected override void OnRefresh()
        {
            InitRefineAttributeGrid();
        }

        private void InitRefineAttributeGrid()
        {
            // Only an ID held in the main role's equips gets the filled view. Any other ID,
            // including the initial 0, gets the empty view.
            bool hasEquip = Helper.MainRole.Equips.Gets().ContainsKey(_equipID);
            _model.gameObject.SetActive(hasEquip);
            if (hasEquip)
            {
                ShowEquipRefine();
                return;
            }
            NoEquipSelect();
        }

        private void ShowEquipRefine()
        {
            // FixedSet runs first, so the header and model match this equip before the slots are
            // filled.
            FixedSet();
            var equip = Helper.MainRole.Equips.Get(_equipID, true);
            List<RefineInfo> refineInfos = equip.EquipSpecInfo.refine_infos;
            // Fills slot i with refine i, so the refine count must not exceed the grid count.
            // curIndex gives each hold callback its own copy, because a lambda capturing i would
            // see the value after the loop ends.
            for (int i = 0; i < refineInfos.Count; i++)
            {
                _refineGrids[i].Init(_equipID, refineInfos[i]);
                _refinePropertys[i].text = GetRefineInfoText(refineInfos[i], refineInfos.Count, false);
                int curIndex = i;
                _refineGrids[i].gameObject.GetComponent<OnPointHold>().Init(0.5f, () => OnGridHold(refineInfos[curIndex]), OnGridUp);
            }

            int maxRefineNum = equip.GetEquipData().max_refine_num;
            // The slot after the last refine is made operable only while the count is below
            // max_refine_num. For example, 2 refines with a max of 4 enable grid index 2, while 4
            // of 4 enable none.
            if (refineInfos.Count < maxRefineNum)
            {
                _refineGrids[refineInfos.Count].Operability(_equipID);
            }

            // Restores the clicked selection by matching data_id, which overrides the focus set by
            // SetBgFocusPos. If nothing matches, every filled slot is turned off.
            if (_refineChooseInfo != null)
            {
                for (int i = 0; i < refineInfos.Count; i++)
                {
                    _refineGrids[i].gameObject.GetComponent<Toggle>().isOn = _refineChooseInfoID == refineInfos[i].data_id;
                }
            }
        }

        private void FixedSet()
        {
            _tip.gameObject.SetActive(false);
            _fxTf.gameObject.SetActive(true);
            _itemName.gameObject.SetActive(true);
            var equip = Helper.MainRole.Equips.Get(_equipID, false);
            _itemName.text = equip.GetName();
            _jobLimit.gameObject.SetActive(true);
            int classesLimit = equip.GetEquipData().classes_limit;
            _job.text = Utils.GetClassesName(classesLimit);
            // When IsJobLimitByJob is true, the plain class name is shown in red. Otherwise the
            // name is wrapped in the yellow format string.
            if (Utils.IsJobLimitByJob(classesLimit))
            {
                _job.color = Color.red;
            }
            else
            {
                _job.text = string.Format(DataMgr.Wrapper.Language.GetStr("ui_font_color_Yellow"), Utils.GetClassesName(classesLimit));
            }
            // Clears the previous preview before loading this equip, so only one model shows.
            _equipToRawImage.Clear();
            _equipToRawImage.SetEquip(_equipID);
            _equipToRawImage.Init(Helper.MainRole.Id, _model.gameObject, ModelToRawImage.DefaultPos * 2f, 1.1f, true, true);
            _equipToRawImage.SetRotateAxis(Vector3.up);
            _equipToRawImage.SetCamera(-ModelToRawImage.DefaultCameraPos + Vector3.up * 3f, Quaternion.identity, 1.1f, true);
        }

        private void NoEquipSelect()
        {
            // The empty view shows the tip and hides the effect, the name, the class line and the
            // model.
            _tip.gameObject.SetActive(true);
            _fxTf.gameObject.SetActive(false);
            _itemName.gameObject.SetActive(false);
            _jobLimit.gameObject.SetActive(false);
            _model.gameObject.SetActive(false);
        }

        protected string GetRefineInfoText(RefineInfo refineinfo, int count, bool changeColor = true)
        {
            // With no refine, this returns the localised name of the equip itself.
            if (refineinfo == null)
            {
                string nameKey = Helper.MainRole.Equips.Get(_equipID, false).GetData(true).name;
                return DataMgr.Wrapper.Language.GetStr(nameKey);
            }

            string text;
            // When changeColor is true, the whole name, level and level suffix go into the format
            // string keyed by count; for example, count 3 reads ui_refine_3. When it is false,
            // only the name is wrapped in the default colour format, and the level and suffix are
            // appended after it.
            if (changeColor)
            {
                string format = DataMgr.Wrapper.Language.GetStr("ui_refine_" + count);
                text = DataMgr.Wrapper.Language.GetStr(DataMgr.Wrapper.RefineUpgradeHash.GetUnit(refineinfo.data_id, refineinfo.level, false).name) + refineinfo.level.ToString() + DataMgr.Wrapper.Language.GetStr("ui_text_level");
                text = string.Format(format, text);
            }
            else
            {
                text = string.Format(DataMgr.Wrapper.Language.GetStr("ui_font_color_Defult"), DataMgr.Wrapper.Language.GetStr(DataMgr.Wrapper.RefineUpgradeHash.GetUnit(refineinfo.data_id, refineinfo.level, false).name)) + refineinfo.level.ToString() + DataMgr.Wrapper.Language.GetStr("ui_text_level");
            }
            return text;
        }

        private void OnGridHold(RefineInfo refineInfo)
        {
            // Each hold creates a new tip widget and stores it in _rtw. OnGridUp destroys that
            // instance when the press is released.
            if (refineInfo != null)
            {
                _rtw = Widget<RefineInfoTipsWidget>.Create("");
                _rtw.Init(refineInfo);
                _rtw.SinkWidget(false);
            }
        }

        private void OnGridUp()
        {
            _rtw.DestroyMyself();
        }
    }
}
