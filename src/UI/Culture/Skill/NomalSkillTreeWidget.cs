/*
 * Shows the main role's class specialisation skills as a layer-by-column grid, with the current
 * skill points shown above it. Awake collects each spec skill of the role's class that has tree
 * data and records the deepest layer. Start creates the info and config child widgets and then
 * builds the grid. Clicking a cell focuses it and records SelectID and its index; in config mode
 * only learned, equippable skills can be picked, and in info mode the info panel shows the clicked
 * skill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Skill
{
    /// <summary>
    /// 专精技能树
    /// </summary>
    public class NomalSkillTreeWidget : Widget<NomalSkillTreeWidget>
    {
        private Transform _rootContent;
        private Transform _rootInfo;
        private Transform _rootConfig;

        /// <summary>
        /// Cell widgets keyed by skill id, rebuilt by each ShowTree call.
        /// </summary>
        private Dictionary<int, NormalSkillGridWidget> _itemGridList = new Dictionary<int, NormalSkillGridWidget>();

        private Dictionary<int, SkillData> _myJobSkillList = new Dictionary<int, SkillData>();
        private List<SkillTreeData> _myTrees = new List<SkillTreeData>();

        private Text _txtSkillPoint;

        /// <summary>
        /// Index of the focused cell among real cells, placeholders not counted.
        /// </summary>
        private int _selectIndex = 1;
        private bool _bConfig = false;

        private NomalSkillInfoWidget _infoWidget = null;
        private NormalSkillConfigWidget _configWidget = null;

        private int _nMaxHight = 0;

        private const int Max_Skill_Column = 4;
        public int SelectID = 0;

        public override void Awake()
        {
            SelectID = 0;
            _rootContent = transform.Find("ScrollView/Viewport/Content");
            _rootInfo = transform.Find("SkillInfoPos");
            _rootConfig = transform.Find("SkillConfigPos");
            _txtSkillPoint = Utils.FindComponent<Text>(transform, "ScrollView/bgSkillPoint/Text");

            EvtDispatcher.Register((int)Logic.EvtType.UpSkill, OnSkillUp, 0);
            EvtDispatcher.Register((int)Logic.EvtType.LearnSkill, OnSkillLearn, 0);
            // Only skills with tree data get a cell. _nMaxHight becomes the largest layer found,
            // which sets the number of rows ShowTree builds.
            foreach (SkillData skillData in Lannono.DataMgr.Wrapper.SkillHash.GetUnits())
            {
                if (skillData.classes_limit == Helper.MainRole.RoleInfo.classes && skillData.type == (int)SkillType.SkillTypeSpec )
                {
                    SkillTreeData treeData = SkillTreeHash.GetUnit(skillData.id, false);
                    if (treeData != null)
                    {
                        _myTrees.Add(treeData);
                        _myJobSkillList.Add(skillData.id, skillData);
                        if (_nMaxHight < treeData.layer)
                        {
                            _nMaxHight = treeData.layer;
                        }
                    }
                }
            }
        }

        private void OnSkillLearn(object obj)
        {
            // Besides redrawing the cell, this loads the learned skill into the info panel; skills
            // outside this tree are ignored.
            TypeVal typeVal = obj as TypeVal;
            if (_itemGridList.ContainsKey(typeVal.type))
            {
                _itemGridList[typeVal.type].ShowSkill();
                _infoWidget.Init(typeVal.type);
            }
        }

        private void OnSkillUp(object obj)
        {
            TypeVal typeVal = obj as TypeVal;
            if (_itemGridList.ContainsKey(typeVal.type))
            {
                _itemGridList[typeVal.type].ShowSkill();
                _infoWidget.Init(typeVal.type);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)Logic.EvtType.UpSkill, OnSkillUp, 0);
            EvtDispatcher.Remove((int)Logic.EvtType.LearnSkill, OnSkillLearn, 0);
        }

        public override void Start()
        {
            base.Start();
            // The child widgets are created before ShowTree so the first selection can fill the
            // info panel.
            SetAdvOptChange();
            ShowTree();
        }

        private void ShowTree()
        {
            // Example: 0 points puts <color=#FF0000FF>0</color>, red rich text, into the language
            // string's format slot; 3 points inserts a plain 3.
            if (Helper.MainRole.RoleInfo.skill_point <= 0)
            {
                _txtSkillPoint.text = string.Format( Language.GetStr("ui_skill_advpoint"), "<color=#FF0000FF>" + Helper.MainRole.RoleInfo.skill_point + "</color>");
            }
            else
            {
                _txtSkillPoint.text = string.Format( Language.GetStr("ui_skill_advpoint"), Helper.MainRole.RoleInfo.skill_point);
            }

            // The same grid build as the combo tree but with no prerequisite lines; each layer
            // gets four children, placeholders included.
            Utils.DestroyChilds(_rootContent);
            _itemGridList.Clear();
            for (int i = 1; i <= _nMaxHight; ++i)  // 层
            {
                for (int k = 1; k <= Max_Skill_Column; ++k)  // 列
                {
                    SkillTreeData treeData = _myTrees.Where(e => e.layer == i && e.target == k).FirstOrDefault();
                    if (treeData == null)
                    {
                        GameObject goNull = new GameObject();
                        goNull.AddComponent<RectTransform>();
                        Utils.SetParent(_rootContent, goNull.transform);
                    }
                    else
                    {
                        SkillData skillData = _myJobSkillList[treeData.id];
                        NormalSkillGridWidget gridWder = Widget<NormalSkillGridWidget>.Create("Culture/Skill/SkillGridWidget");
                        gridWder.Id = skillData.id;
                        gridWder.Index = _itemGridList.Count;
                        gridWder.OnClickEvent = OnSkillGridClick;
                        Utils.SetParent(_rootContent, gridWder.transform);
                        _itemGridList.Add(skillData.id, gridWder);
                    }
                }
            }

            if (_itemGridList != null && _itemGridList.Count>0)
            {
                // Restores the previous selection after a rebuild, so SelectID must be a skill in
                // this grid; otherwise the first enumerated cell is selected.
                if (SelectID != 0)
                {
                    OnSkillGridClick(_itemGridList[SelectID]); ;
                }
                else
                {
                    foreach (var kv in _itemGridList)
                    {
                        OnSkillGridClick(kv.Value);
                        break;
                    }
                }
            }
        }

        private void OnSkillGridClick(NormalSkillGridWidget arg)
        {
            // Config-mode checks return early on failure, leaving the previous focus and selection
            // unchanged.
            if (arg == null || arg.Id == 0 || _itemGridList ==null){ return; }
            SkillData skillData = Lannono.DataMgr.Wrapper.SkillHash.GetUnit(arg.Id);

            if (_configWidget != null && _bConfig)
            {
                var skill = Helper.MainRole.Skills.Get(arg.Id);
                if (skill == null)
                {
                    PromptBoxMgr.Open(Language.GetStr("ui_skill_notstudy"));
                    return;
                }

                if(skill.CanBeEquip() == false)
                {
                    PromptBoxMgr.Open(Language.GetStr("ui_skill_cannotconfig"));
                    return;
                }

                SelectID = arg.Id;
            }

            foreach (var kv in _itemGridList)
            {
                kv.Value.SetFocus(false);
            }
            arg.SetFocus(true);
            _selectIndex = arg.Index;
            SelectID = arg.Id;

            if (_infoWidget != null && !_bConfig)
            {
                _infoWidget.Init(arg.Id);
            }
        }

        /// <summary>
        /// With bSet false the current mode is kept. Each child widget is created once and reused,
        /// and exactly one of them is active.
        /// </summary>
        public void SetAdvOptChange(bool bSet = false, bool bConfig = false)
        {
            if (bSet == true)
            {
                _bConfig = bConfig;
            }

            if (_infoWidget == null)
            {
                _infoWidget = Widget<NomalSkillInfoWidget>.Create("Culture/Skill/SkillInfoWidget");
                _infoWidget.Tree = this;
                Utils.SetParent(transform, _infoWidget.transform);
            }

            _infoWidget.gameObject.SetActive(!_bConfig);

            if (_configWidget == null)
            {
                _configWidget = Widget<NormalSkillConfigWidget>.Create("");
                Utils.SetParent(transform, _configWidget.transform);
            }

            _configWidget.gameObject.SetActive(_bConfig);
        }

    }
}
