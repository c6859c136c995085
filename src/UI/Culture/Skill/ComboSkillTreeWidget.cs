/*
 * Builds one combo-skill tree for the main role's class and one combo group, lays it out as a
 * layer-by-column grid, and draws connector lines from each prerequisite to the skills that need
 * it. Setting GroupId collects the group's skills, their tree positions, the deepest layer, and
 * each skill's prerequisite positions. Start creates the info and config child widgets and then
 * calls ShowTree, which uses that data, so GroupId has to be set before Start or the grid is
 * empty. Clicking a cell focuses it and records SelectID, which the config widget reads when
 * assigning slots; in config mode only learned, equippable skills can be selected.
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
using Math = System.Math;

namespace Lannono.UI.Culture.Skill
{
    /// <summary>
    /// 技能树
    /// </summary>
    public class ComboSkillTreeWidget : Widget<ComboSkillTreeWidget>
    {
        private Transform _rootContent;
        private Transform _rootInfo;
        private Transform _rootConfig;
        /// <summary>
        /// Skill id of the focused cell, or 0 when none is focused. ShowTree reselects it after a
        /// rebuild, and ComboSkillConfigWidget sends it when a slot is clicked.
        /// </summary>
        public int SelectID = 0;

        // 组id
        private int _groupID = 0;
        /// <summary>
        /// The setter scans every skill entry. It keeps combo-type skills limited to the role's
        /// class whose combo record has this group, and only those that also have a tree entry.
        /// </summary>
        public int GroupId
        {
            get{ return _groupID; }
            set
            {
                _groupID = value;

                var comboSkillInfo = Lannono.DataMgr.Wrapper.SkillHash.GetUnits();
                foreach (SkillData skillData in comboSkillInfo)
                {
                    if (skillData.classes_limit == Helper.MainRole.RoleInfo.classes && skillData.type == (int)SkillType.SkillTypeCombo)
                    {
                        var comboSkillData = Lannono.DataMgr.Wrapper.SkillComboHash.GetUnit(skillData.id);
                        // GroupId here reads the value just stored in _groupID.
                        if(comboSkillData.combo_group == GroupId)
                        {
                            // A skill without tree data is skipped entirely and gets neither a
                            // cell nor prerequisite links.
                            SkillTreeData treeData = SkillTreeHash.GetUnit(skillData.id, false);
                            if (treeData != null)
                            {
                                _mySkills.Add(skillData.id, skillData);
                                // _nMaxHight ends as the largest layer seen, which sets how many
                                // rows ShowTree builds.
                                if (_nMaxHight < treeData.layer)
                                {
                                    _nMaxHight = treeData.layer;
                                }
                                _myTree.Add(treeData);

                                // Every kept skill gets a prerequisite map, even an empty one,
                                // because ShowTree indexes this map for every placed cell.
                                _preSkillList.Add(skillData.id, new Dictionary<int, TreePosType>());
                                foreach (TypeVal preSkill in skillData.skill_limits)
                                {
                                    // The prerequisite's own tree entry gives the line's far end:
                                    // x is its column (target) and y is its layer. srcId is the
                                    // dependent skill and destId the prerequisite.
                                    var preSkillData = SkillTreeHash.GetUnit(preSkill.type);

                                    TreePosType treePosType;
                                    treePosType.srcId = skillData.id;
                                    treePosType.destId = preSkill.type;
                                    treePosType.x = preSkillData.target;
                                    treePosType.y = preSkillData.layer;

                                    _preSkillList[skillData.id].Add(preSkill.type, treePosType);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Cell widgets keyed by skill id, filled by ShowTree in layer-then-column order and used
        /// to look up a prerequisite's cell when attaching lines.
        /// </summary>
        private Dictionary<int, ComboSkillGridWidget> _itemGridList = new Dictionary<int, ComboSkillGridWidget>();

        private Dictionary<int, SkillData> _mySkills = new Dictionary<int, SkillData>();
        private List<SkillTreeData> _myTree = new List<SkillTreeData>();
        /// <summary>
        /// Maps each dependent skill id to its prerequisites: prerequisite id to that
        /// prerequisite's position.
        /// </summary>
        private Dictionary<int, Dictionary<int, TreePosType> > _preSkillList = new Dictionary<int, Dictionary<int, TreePosType>>();
        
        /// <summary>
        /// Cell size of the content's GridLayoutGroup, read once in Awake and used to place and
        /// size lines.
        /// </summary>
        private float _fGridX;
        private float _fGridY;

        private ComboSkillInfoWidget _infoWidget = null;
        private ComboSkillConfigWidget _configWidget = null;
        

        /// <summary>
        /// False shows the info panel and true shows the config panel. It changes only through
        /// SetBaseOptChange with bSet true.
        /// </summary>
        private bool _bConfig = false;
        /// <summary>
        /// Every layer is filled with exactly this many children, real cells or placeholders, so
        /// each skill stays in its column.
        /// </summary>
        private const int Max_Skill_Column = 4;
        /// <summary>
        /// One line helper is reused for every line; Init is called on each new line object before
        /// its properties are set.
        /// </summary>
        private SkillLineDispose _skillLineDispose;

        private int _nMaxHight = 0;


        /// <summary>
        /// A link from a dependent skill to one of its prerequisites, holding the prerequisite's
        /// column and layer.
        /// </summary>
        private struct TreePosType
        {
            public int srcId;
            public int destId;
            public int x;
            public int y;
        }

        public override void Awake()
        {
            _rootContent = transform.Find("ScrollView/Viewport/Content");
            _rootInfo = transform.Find("SkillInfoPos");
            _rootConfig = transform.Find("SkillConfigPos");
            
            _fGridX = _rootContent.GetComponent<GridLayoutGroup>().cellSize.x;
            _fGridY = _rootContent.GetComponent<GridLayoutGroup>().cellSize.y;

            _skillLineDispose = new SkillLineDispose();

            MainRole.Skills.GetComboSkillInfoReq();

            SelectID = 0;

            // Registered in Awake and removed in OnDestroy with matching arguments.
            EvtDispatcher.Register((int)Logic.EvtType.UpSkill, OnSkillUp, 0);
            EvtDispatcher.Register((int)Logic.EvtType.LearnSkill, OnSkillLearn, 0);
        }

        public override void Start()
        {
            base.Start();
            // The child widgets are created before ShowTree so the first selection can fill the
            // info panel.
            SetBaseOptChange();
            ShowTree();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)Logic.EvtType.UpSkill, OnSkillUp, 0);
            EvtDispatcher.Remove((int)Logic.EvtType.LearnSkill, OnSkillLearn, 0);
        }

        private void OnSkillLearn(object obj)
        {
            // The payload is a TypeVal whose type is the skill id; skills with no cell in this
            // tree are ignored.
            TypeVal typeVal = obj as TypeVal;
            if (_itemGridList.ContainsKey(typeVal.type))
            {
                _itemGridList[typeVal.type].ShowSkill();
            }
        }

        private void OnSkillUp(object obj)
        {
            TypeVal typeVal = obj as TypeVal;
            if (_itemGridList.ContainsKey(typeVal.type))
            {
                _itemGridList[typeVal.type].ShowSkill();
            }
        }

        /// <summary>
        /// With bSet false, as Start calls it, the current mode is kept and the children are only
        /// created if needed and toggled. Each child is created once and then reused. The config
        /// widget gets this tree so its slot clicks read SelectID.
        /// </summary>
        public void SetBaseOptChange(bool bSet = false, bool bConfig = false)
        {
            if(bSet == true)
            {
                _bConfig = bConfig;
            }

            if(_infoWidget == null)
            {
                _infoWidget = Widget<ComboSkillInfoWidget>.Create("Culture/Skill/SkillInfoWidget");
                _infoWidget.Tree = this;
                Utils.SetParent(transform, _infoWidget.transform);
            }

            // Exactly one of the two panels is active at a time.
            _infoWidget.gameObject.SetActive(!_bConfig);

            if(_configWidget == null)
            {
                _configWidget = Widget<ComboSkillConfigWidget>.Create("");
                _configWidget.tree = this;
                Utils.SetParent(transform, _configWidget.transform);
            }
            _configWidget.gameObject.SetActive(_bConfig);
        }

        /// <summary>
        /// Rebuilds the grid from scratch: layers 1 to _nMaxHight, columns 1 to 4, four children
        /// per layer. Example: with _nMaxHight 3, 12 children are added, and a skill at layer 2,
        /// column 3 becomes the 7th child.
        /// </summary>
        private void ShowTree()
        {
            Utils.DestroyChilds(_rootContent);
            _itemGridList.Clear();

            for(int i = 1; i <= _nMaxHight; ++i)  // 层
            {
                for (int k = 1; k <= Max_Skill_Column; ++k)  // 列
                {
                    // If two tree entries share a layer and column, only the first one is shown.
                    SkillTreeData treeData = _myTree.Where(e => e.layer == i && e.target == k).FirstOrDefault();
                    if (treeData == null)
                    {
                        // An empty RectTransform holds this grid position so later cells stay in
                        // their column.
                        GameObject goNull = new GameObject();
                        goNull.AddComponent<RectTransform>();
                        Utils.SetParent(_rootContent, goNull.transform);
                    }
                    else
                    {
                        SkillData skillData = _mySkills[treeData.id];
                        ComboSkillGridWidget gridWder = Widget<ComboSkillGridWidget>.Create("Culture/Skill/SkillGridWidget");
                        gridWder.Id = skillData.id;
                        // Index counts real cells only, skipping placeholders.
                        gridWder.Index = _itemGridList.Count;
                        gridWder.OnClickEvent = OnComboGridClick;
                        Utils.SetParent(_rootContent, gridWder.transform);
                        _itemGridList.Add(skillData.id, gridWder);

                        // Lines are parented to the prerequisite's cell, which must already be in
                        // _itemGridList. That holds for prerequisites on earlier layers, because
                        // cells are created layer by layer.
                        foreach (var j in _preSkillList[skillData.id])
                        {
                            var t = j.Value;

                            var existSkill = Helper.MainRole.Skills.Get(t.destId);
                            // The line is drawn as open when the role already has the prerequisite
                            // skill.
                            bool bSkillOpen = existSkill != null;

                            // A prerequisite on the same layer gets no line.
                            if (treeData.layer != t.y ) //不同层级
                            {
                                if(treeData.target == t.x && treeData.layer != t.y  )  //  相同列
                                {
                                    // Example: a skill at layer 4 with a prerequisite at layer 2
                                    // in the same column gives a span of 2.
                                    int nTopDelta = Math.Abs(treeData.layer - t.y);

                                    //生成导线
                                    if (nTopDelta == 1)
                                    {
                                        //生成 线
                                        DrawVerticalLine(  nTopDelta , bSkillOpen, t.destId);
                                    }
                                    else
                                    {
                                        //生成 线
                                        DrawVerticalLine(nTopDelta, bSkillOpen, t.destId);
                                    }
                                }
                                else if( treeData.layer != t.y && treeData.target != t.x)
                                {
                                    // Example: a skill at layer 3, column 2 with its prerequisite
                                    // at layer 2, column 1 gives 1 and 1, so a 45-degree line is
                                    // drawn. With the prerequisite at column 3, the values are -1
                                    // and 1, and a -45-degree line is drawn.
                                    int nTopDeltaAngle = treeData.layer - t.y; //相对前置技能 上面的数量
                                    int nXDeltaAngle = treeData.target - t.x;  //相对前置技能 左面的数量

                                    // A positive value means the skill sits to the right of its
                                    // prerequisite.
                                    if (nXDeltaAngle > 0)
                                    {
                                        if (nXDeltaAngle == 1 && nTopDeltaAngle == 1)
                                        {
                                            DrawAngleLine(nTopDeltaAngle, bSkillOpen, t.destId, 45 );
                                        }
                                        else if (nXDeltaAngle == 1 && nTopDeltaAngle != 1)
                                        {
                                            //生成 线
                                            DrawCrossBreakLineL(nTopDeltaAngle, bSkillOpen, t.destId);
                                        }
                                    }
                                    else //nXDelta < 0
                                    {
                                        if (nXDeltaAngle == -1 && nTopDeltaAngle == 1)
                                        {
                                            DrawAngleLine(nTopDeltaAngle, bSkillOpen, t.destId, -45 );
                                        }
                                        else
                                        {
                                            //生成 线
                                            DrawCrossBreakLineR(Math.Abs(nTopDeltaAngle), bSkillOpen, t.destId);
                                        }
                                    }


                                }
                            }
                            
                        }
                    }
                }
            }
            // Restores the previous selection after a rebuild; SelectID must then be a skill in
            // this tree, or the indexer throws. When SelectID is 0, the first cell the dictionary
            // enumerates is selected.
            if (_itemGridList != null && _itemGridList.Count > 0)
            {
                if (SelectID != 0)
                {
                    OnComboGridClick(_itemGridList[SelectID]);
                  
                }
                else
                {
                    foreach (var kv in _itemGridList)
                    {
                        OnComboGridClick(kv.Value);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Anchors the line to the top-left of the prerequisite cell's line holder and places it
        /// half a cell across and one cell down, with Space set to the layer span. GridWidth here
        /// is fixed at 70, while the angled line uses the measured cell size.
        /// </summary>
        private void DrawVerticalLine(int nTopDelta, bool bOpen, int nTopId)
        {
            var lineGo = ResourceMgr.Instantiate("Prefabs/UI/Culture/Skill/TogPathLineStyle");
            _skillLineDispose.Init(lineGo);
            _skillLineDispose.IsOpen = bOpen;
            _skillLineDispose.GridWidth = 70;
            _skillLineDispose.Space = nTopDelta;
            (lineGo.transform as RectTransform).anchorMax = new Vector2(0f, 1f);
            (lineGo.transform as RectTransform).anchorMin = new Vector2(0f, 1f);
            (lineGo.transform as RectTransform).pivot = new Vector2(0.5f, 0.5f);
            Utils.SetParent(_itemGridList[nTopId]._tsLine, lineGo.transform);
            // Scale and position are set after parenting, so they apply in the cell's local space.
            lineGo.transform.localScale = Vector3.one;
            lineGo.transform.localPosition = new Vector3(_fGridX / 2, -_fGridY, 0);

            _skillLineDispose.VerticalLineResetSize(lineGo);
        }

        /// <summary>
        /// Sized from the measured cell width and height. nAngle is 45 when the prerequisite is one
        /// column left and -45 when it is one column right, both one layer up.
        /// </summary>
        private void DrawAngleLine(int nTopDelta, bool bOpen, int nTopId, int nAngle)
        {
            var lineGo = ResourceMgr.Instantiate("Prefabs/UI/Culture/Skill/TogPathLineStyleAngle");
            _skillLineDispose.Init(lineGo);
            _skillLineDispose.IsOpen = bOpen;
            _skillLineDispose.GridWidth = (int)_fGridX;
            _skillLineDispose.GridHeight = (int)_fGridY;
            _skillLineDispose.Space = nTopDelta;
            _skillLineDispose.Angle = nAngle;

            Utils.SetParent(_itemGridList[nTopId]._tsLine, lineGo.transform);

            _skillLineDispose.AngleLineResetSize(lineGo);
        }

        private void DrawCrossBreakLineL(int nTopDelta, bool bOpen, int nTopId)
        {
        }

        private void DrawCrossBreakLineR(int nTopDelta, bool bOpen, int nTopId)
        {
        }

        private void OnComboGridClick(ComboSkillGridWidget arg)
        {
            // In config mode, a click on an unlearned or unequippable skill shows a prompt and
            // returns before focus or SelectID change. In info mode, any cell is selected and
            // loaded into the info panel.
            if (arg == null || arg.Id == 0 || _itemGridList ==null){ return; }

            SkillData skillData = Lannono.DataMgr.Wrapper.SkillHash.GetUnit(arg.Id);
            if (_configWidget != null && _bConfig)
            {
                bool bCanBeEquip = true;
                var skill = Helper.MainRole.Skills.Get(arg.Id);
                if (skill == null)
                {
                    PromptBoxMgr.Open(Language.GetStr("ui_skill_notstudy"));
                    bCanBeEquip = false;
                }
                else
                {
                    if (skill.CanBeEquip() == false)
                    {
                        PromptBoxMgr.Open(Language.GetStr("ui_skill_cannotconfig"));
                        bCanBeEquip = false;
                    }
                }

                if (bCanBeEquip == false)
                {
                    return;
                }
            }

            // All cells are unfocused first, so only the clicked cell stays focused.
            foreach (var kv in _itemGridList)
            {
                kv.Value.SetFocus(false);
            }

            arg.SetFocus(true);
            SelectID = arg.Id;

            if (_infoWidget != null && !_bConfig)
            {
                _infoWidget.Init(arg.Id);
            }
        }
    }
}
