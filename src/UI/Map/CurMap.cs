/*
 * Draws the minimap for a chosen scene and keeps the player's marker on it up to date. SetCurMap
 * turns the scene's table data into a world-to-map scale and origin. CreateCurMap then rebuilds
 * the map image, the icon roots and the player node, and monster name and portal icons are placed
 * with the same origin and scale. Each frame, Update moves and rotates the role icon, pans the
 * zoomed content, drops footprint markers and counter-scales icons against the zoom. The left tabs
 * switch scenes and fill the right list of portals, whose selected entry drives the shared
 * transfer button; clicking the map sends the player walking to the clicked spot.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Fight;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Map
{
    using Scene = Lannono.Logic.Fight.Scene;
    /// <summary>
    /// Every map-space position here uses one formula: world (x, z) minus a start point built from
    /// _maxX, _maxZ, the cell sizes, the stored row and column and _offSet, then multiplied by
    /// _scale. SetCurMap must therefore set these fields before any icon is placed or the player is
    /// tracked.
    /// </summary>
    public class CurMap : Widget<CurMap>
    {
        // 世界地图坐标转换系数
        private Vector2 _scale = Vector2.one;
        // 地图节点
        private GridLayoutGroup _content;
        // 场景id
        private int _sceneId;
        // 场景的最边缘位置
        private float _maxX, _maxZ;
        // 小地图的大小
        private float _cellWidth, _cellHeight;
        // 人物在小地图中位置
        private int _curRow, _curCol;
        // 小地图缩放的最大值
        private float _maxScale = 3.5f;
        // 名字和路点图标的显示缩放值
        private float _showIcon = 2;
        // 小地图缩放的最小值
        private float _minScale = 1f;
        // 边长
        private const int _lengthOfSide = 16;
        // 主地图的显示偏移量
        public Vector3 _offSet = new Vector3(5, 0, 0);
        // 世界地图按钮
        private Image _worldMap;
        // 世界地图的按钮点击
        private Button _worldMapClick;
        // 角色图标
        private GameObject _roleIcon;
        // ScrollView脚本
        private MapScrollRect _scrollView;
        // 左侧滑动进度条
        private ToggleGroup _leftScroll;
        // 右侧滑动进度条
        private ToggleGroup _rightScroll;
        // 传送列表中传送点信息
        private MapItem _transferItem;
        // 当前地图
        private GameObject _lastMap;
        // 场景中的小地图图标(传送点)
        private Transform _otherRoot;
        // 怪物名称
        private Transform _monsterNameRoot;
        // 角色信息的节点
        private Transform _player;
        // 移动引导根节点（脚印轨迹）
        private Transform _moveGuideRoot;
        // 目标点脚印
        private Transform _targetPoint;
        // 人物小地图信息的行col
        private int _lastMapRow;
        /// <summary>
        /// _lastMapRow and _lastMapCol are reset to zero in CreateCurMap and are not changed
        /// anywhere else here, so the start point reduces to (_maxX, _maxZ) minus _offSet.
        /// </summary>
        private int _lastMapCol;
        //上一个移动点
        private Vector3 _playerLastPos;

        /// <summary>
        /// The UI parts are looked up first, since SetCurMap and SetLeftScroll both use _content,
        /// _worldMap and the two scroll groups.
        /// </summary>
        public override void Awake()
        {
            _content = Utils.FindComponent<GridLayoutGroup>(transform, "bg_right/map/view/content");
            _worldMap = Utils.FindComponent<Image>(_content.transform, "Map");
            _worldMapClick = Utils.FindComponent<Button>(_worldMap.transform, "Button");
            // MapScrollRect is added to the map node at runtime rather than found on it.
            _scrollView = transform.Find("bg_right/map").gameObject.AddComponent<MapScrollRect>();
            _leftScroll = Utils.FindComponent<ToggleGroup>(transform, "element/leftScroll/view/content");
            _rightScroll = Utils.FindComponent<ToggleGroup>(transform, "element/rightScroll/view/content");
            Utils.FindComponent<GridLayoutGroup>(transform, "element/rightScroll/view/content");
            Transform transfer = Utils.FindComponent<Transform>(transform, "element/rightScroll/transferBtn");
            Utils.FindComponent<Text>(transfer, "Button/text").text = "传送";
            // One MapItem wraps the transfer button; SetRightScroll initialises it again each time
            // a different portal entry is selected.
            _transferItem = new MapItem();
            _transferItem.SetGameObject(transfer.gameObject);
            WidgetHotFixMgr.Instance.AddToUpdate(this);
            // The map for the player's scene is built before the tabs, so _content and the icon
            // roots already exist when a tab's toggle handler runs SetCurMap and SetRightScroll
            // again.
            SetCurMap(Singleton<Scene>.Instance.Id);
            // Tabs are added for scenes 10, 20 and 30 in that order; inside SetLeftScroll, the tab
            // matching the current scene is switched on, or tab 10 when none matches.
            SetLeftScroll(10);
            SetLeftScroll(20);
            SetLeftScroll(30);
            // ScaleControl is handed to the scroll view's Init as a delegate taking a float.
            _scrollView.Init(ScaleControl);
        }

        /// <summary>
        /// 创建当前地图
        /// </summary>
        /// <param name="sceneId"></param>
        private void CreateCurMap(int sceneId)
        {
            // Resetting these makes every start point computed afterwards depend only on _maxX,
            // _maxZ and _offSet.
            this._lastMapCol = 0;
            this._lastMapRow = 0;
            SceneData scene = Wrapper.SceneHash.GetUnit(sceneId);
            // The map image is loaded by scene id, so a scene redirected to 10 in SetCurMap shows
            // scene 10's map.
            _worldMap.sprite = ResourceMgr.LoadSprite("Scene/Map/" + scene.id);      //场景地图的图片
            // Clearing the old listeners first leaves a single click handler after the map is
            // rebuilt for another scene.
            _worldMapClick.onClick.RemoveAllListeners();
            _worldMapClick.onClick.AddListener(() =>
            {
                // The row and column are read when the click happens, not when the listener is
                // created.
                OnMapCliced(_worldMapClick, _lastMapRow, _lastMapCol);
            });
            //小地图父节点
            _lastMap = _worldMap.transform.Find("icon").gameObject;
            // GetIcon has to run after _lastMap is set, because it creates its roots under that
            // node.
            GetIcon(scene);
            // Destroying the old player node also removes the role icon that the previous
            // SetCurMap parented to it.
            if (null != _player)
           		UnityEngine.Object.Destroy(_player.gameObject);
            _player = CreateChild(_lastMap, "player");
            // Applies the current zoom to the new roots at once instead of waiting for the next
            // Update.
            CouldShowIcon();
        }
        /// <summary>
        /// 设置主角在地图中的位置
        /// </summary>
        private void SetMapRolePos(bool force = false)
        {
            // The icon is only repositioned when a main role exists; without one, the footprint
            // check below still runs against the last icon position.
            if ( null != SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole )
            {
                Transform transform = SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole.transform;
                // Row and column are the player's cell index counted from the scene edge; for
                // example, z = 130 with _maxZ = -50 and _cellHeight = 60 gives (130 + 50) / 60 = 3
                // after truncation.
                this._curRow = (int)((transform.localPosition.z - this._maxZ) / this._cellHeight);
                this._curCol = (int)((transform.localPosition.x - this._maxX) / this._cellWidth);
                // This is the start point in world units, where world x maps to map x and world z
                // maps to map y. With row and column zero, _maxX = -100, _maxZ = -50 and offset
                // (5, 0, 0), start is (-105, -50, 0).
                Vector3 start = new Vector3(this._lastMapCol * this._cellWidth + this._maxX, this._lastMapRow * this._cellHeight + this._maxZ, 0f) - this._offSet;    // 小地图的开始位置
                Vector3 between = _roleIcon.transform.localPosition;
                // Continuing the example, a role at world (20, _, 30) gives (125, 80) before
                // scaling; with _scale (0.5, 0.5) the icon goes to (62.5, 40).
                Vector3 position = new Vector3(transform.localPosition.x, transform.localPosition.z, 0) - start;//小地图中主角的位置
                position = new Vector3(position.x * _scale.x, position.y * _scale.y, 0);
                // subtract is the old icon position minus the new one, that is, the icon's coming
                // move reversed.
                Vector3 subtract = between - position;//小地图图标的位置差
                // Pans the content against the icon's move. The factor (scale - 1) makes the pan
                // zero at the minimum scale of 1 and larger as the map zooms in, and
                // Time.deltaTime ties the rate to frame time.
                _content.RectTransform().anchoredPosition += new Vector2(subtract.x, subtract.y) * Time.deltaTime * 20f  * (_content.transform.localScale.x-1);
                _roleIcon.transform.localPosition = position;
                // On a forced call, the new position becomes the footprint reference, so no
                // footprint is dropped right after a map switch.
                if (force)
                    _playerLastPos = _roleIcon.transform.localPosition;
                // The world yaw is negated and offset by 90 degrees to give the icon's rotation
                // about Z; a yaw of 0 gives 90 degrees.
                _roleIcon.transform.localRotation = Quaternion.Euler(0f, 0f, -transform.rotation.eulerAngles.y + 90f); //旋转主角方向
            }
            // A footprint is dropped only once the icon has moved at least 6 map units from the
            // last reference point.
            if (_moveGuideRoot != null && Vector3.Distance(_roleIcon.transform.localPosition, _playerLastPos) >= 6f)
            {
                CreateGuide();

            }
        }
        /// <summary>
        /// 创建前进的轨迹
        /// </summary>
        private void CreateGuide()
        {
            // Prevents two footprints from stacking on the same spot.
            if (_roleIcon.transform.localPosition == _playerLastPos )
                return;
            GameObject icon = ResourceMgr.Instantiate( "Prefabs/UI/Map/MapIcon");
            // Footprints live under _moveGuideRoot, so they hide with it below the icon zoom
            // threshold and are destroyed with it when the map is rebuilt.
            Utils.SetParent(_moveGuideRoot, icon.transform);
            icon.transform.localPosition = _roleIcon.transform.localPosition;
            // Copying the role icon's scale gives the footprint the same counter-scaling against
            // the zoom.
            icon.transform.localScale = _roleIcon.transform.localScale;
            icon.GetComponent<Image>().sprite = ResourceMgr.LoadSprite("Scene/Map/Icon/map_move");
            icon.GetComponent<Image>().SetNativeSize();
            // Moves the reference point, so the next footprint needs another 6 units of movement.
            _playerLastPos = _roleIcon.transform.localPosition;
        }

        public override void Update()
        {
            // _roleIcon stays null until the first SetCurMap has finished.
            if (_roleIcon != null)
                SetMapRolePos();
            CouldShowIcon();
        }

        /// <summary>
        /// scroll is a relative zoom step: the scale is multiplied by (1 + scroll), then clamped to
        /// [_minScale, _maxScale] using the x component for all three axes. Passing -_maxScale
        /// gives a factor of -2.5, which the clamp turns into 1. Passing +_maxScale multiplies by
        /// 4.5, which the clamp caps at 3.5.
        /// </summary>
        public void ScaleControl(float scroll)
        {
            // Zooming in is ignored once the scale is within 0.1 of the maximum.
            if (scroll > 0 && Mathf.Abs(_content.transform.localScale.x - _maxScale) <= 0.1f)
            {
                return;
            }
            _content.transform.localScale = _content.transform.localScale * (1 + scroll);
            _content.transform.localScale = Vector3.one * Mathf.Clamp(_content.transform.localScale.x, _minScale, _maxScale);
        }

        /// <summary>
        /// 根据地图缩放控制图标显示
        /// </summary>
        private void CouldShowIcon()
        {
            // The clamp in ScaleControl keeps the scale at 1 or more, so this branch runs whenever
            // ScaleControl has set the scale.
            Vector3 scale = _content.transform.localScale;
            if (scale.x >= 1 && scale.y >= 1 && scale.z >= 1)
            {
                //图标缩放系数不变
                if (scale.x >= _showIcon)
                {
                    // From a scale of 2 upward, monster names and footprints are shown and
                    // counter-scaled; below that, both roots are hidden.
                    SetIconEnable(true, _monsterNameRoot);
                    SetIconEnable(true, _moveGuideRoot);
                }
                else
                {
                    _monsterNameRoot.gameObject.SetActive(false);
                    _moveGuideRoot.gameObject.SetActive(false);
                }
                // Dividing by the content scale keeps the role icon at a constant on-screen size;
                // at scale 2.5 its local scale is 0.4.
                if (null != _roleIcon)
                    _roleIcon.transform.localScale = new Vector3(1.0f /scale.x, 1.0f / scale.y, 1.0f / scale.z);
                // Portal icons stay visible at every zoom level and are only counter-scaled.
                SetIconEnable(true, _otherRoot);
            }
        }

        /// <summary>
        /// 设置下层根节点active并且设置图标缩放系数不变
        /// </summary>
        /// <param name="isOn"></param>
        /// <param name="root"></param>
        private void SetIconEnable(bool isOn,Transform root)
        {
            if (root != null)
            {
                // Each direct child gets the inverse of the content scale so it keeps its
                // on-screen size; deeper children inherit that through their parent.
                Vector3 scale = _content.transform.localScale;
                // 设置根节点
                root.gameObject.SetActive(isOn);
                // No scaling happens when hiding, so hidden icons keep their last scale until they
                // are shown again.
                if (isOn && scale.x >= 1 && scale.y >= 1 && scale.z >= 1)
                {
                    for (int i = 0; i < root.childCount; i++)
                    {
                        // 缩放系数不变
                        root.GetChild(i).transform.localScale = new Vector3(1.0f / scale.x, 1.0f / scale.y, 1.0f / scale.z);
                    }
                }
            }
        }

        /// <summary>
        /// 地图点击事件
        /// </summary>
        private void OnMapCliced(Button mapBtn, int row, int col)
        {
            // Closes this layout before the automatic move starts.
            PopLayout();
            Vector2 mouseLocalPos;
            // Gets the click position in the map button's local space, using the UI camera to
            // convert from screen pixels.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(mapBtn.RectTransform(), Input.mousePosition, UIRoot.UICamera, out mouseLocalPos);
            // Dividing by _scale turns map units back into world units.
            mouseLocalPos = new Vector2(mouseLocalPos.x / _scale.x, mouseLocalPos.y / _scale.y);
            mouseLocalPos += new Vector2(_cellWidth * 0.5f, _cellHeight * 0.5f);
            // This is the same start point used to place icons and the role, so adding it reverses
            // the world-to-map transform.
            Vector3 start = new Vector3(col * this._cellWidth + this._maxX, row * this._cellHeight + this._maxZ, 0f) - this._offSet;
            mouseLocalPos.x += start.x;
            mouseLocalPos.y += start.y;
            // Map y becomes world z, and the height of the move target is left at 0.
            Vector3 point = new Vector3(mouseLocalPos.x, 0f, mouseLocalPos.y);
            // PlayerHandling is sent first. The automatic move then starts in the scene currently
            // shown on the map, and finally AutoFight is dispatched with false.
            EvtDispatcher.Dispatch((int)Logic.EvtType.PlayerHandling);
            Singleton<MoveToTarget>.Instance.AutoMove(point, _sceneId);
            EvtDispatcher.Dispatch((int)Logic.EvtType.AutoFight, false);
        }
        private void BtnWorldMapClick()
        {
            // Opens the world map tab and passes this widget so the tab's buttons can call
            // SetCurMap.
            WorldMapTab tab = MainTopWidget.CreateTopAndWidget<WorldMapTab>("ui_text_worldmap");
            tab.Init(this);
        }
        /// <summary>
        /// 设置当前地图
        /// </summary>
        /// <param name="sceneId">场景ID</param>
        public void SetCurMap(int sceneId)
        {
            SceneData currentScene = Wrapper.SceneHash.GetUnit(sceneId);
            // A scene of type 1 whose minimap_name is "nomap" is shown as scene 10, and everything
            // below reads scene 10's data.
            if (currentScene.type == 1 && currentScene.minimap_name == "nomap")
            {
                sceneId = 10;
            }
            // Scene 10 gets offset (10, 5, 0); every other scene uses (5, 0, 0), which is also the
            // field's initial value.
            if (sceneId == 10)
            {
                // Region 10 uses its own offset; other regions use the default one.
                _offSet = new Vector3(10f, 5f, 0f);
            }
            else
            {
                _offSet = new Vector3(5, 0, 0);
            }
            _sceneId = sceneId;
            SceneData scene = Wrapper.SceneHash.GetUnit(sceneId);
            // origin_x and origin_z are negated to give the scene edge that start points are
            // measured from.
            _maxX = -scene.origin_x;
            _maxZ = -scene.origin_z;
            // _cellHeight comes from cell_width and _cellWidth from cell_length, each multiplied
            // by _lengthOfSide (16).
            _cellHeight = scene.cell_width * _lengthOfSide;
            _cellWidth =  scene.cell_length * _lengthOfSide;
            // _scale is map units per world unit on each axis: the grid cell size divided by the
            // world size of one cell. A 1024-wide grid cell over a 512-unit world cell gives 2.
            _scale = new Vector2(_content.cellSize.x / _cellWidth, _content.cellSize.y / _cellHeight);      // 地图转换坐标系数
            // CreateCurMap recreates _player and the icon roots that the role icon and target
            // point below are parented to, so it must run first.
            CreateCurMap(sceneId);
            // Every map switch starts fully zoomed out.
            ScaleControl(-_maxScale);
            _roleIcon = ResourceMgr.Instantiate( "Prefabs/UI/Map/MapIcon");
            Utils.SetParent(_player, _roleIcon.transform);
            _roleIcon.GetComponent<Image>().SetNativeSize();
            // With the pivot on the left edge at mid height, the icon's position marks that edge
            // point.
            _roleIcon.transform.RectTransform().pivot = new Vector2(0, 0.5f);
            // Forced, so that _playerLastPos starts at the new icon position.
            SetMapRolePos(true);
            // A footprint-style marker is placed under _moveGuideRoot at its default position.
            _targetPoint = ResourceMgr.Instantiate("Prefabs/UI/Map/MapIcon").transform;
            Utils.SetParent(_moveGuideRoot, _targetPoint);
            Image icon = _targetPoint.gameObject.GetComponent<Image>();
            icon.sprite = ResourceMgr.LoadSprite("Scene/Map/Icon/map_move");
            icon.SetNativeSize();
            // The role icon is hidden when the map being viewed is not the player's scene.
            _roleIcon.gameObject.SetActive(Singleton<Scene>.Instance.Id == _sceneId);
        }
        /// <summary>
        /// 回到当前位置
        /// </summary>
        private void MoveToCurPos()
        {
            // Only zooms in on the player when the viewed map is the player's scene and the role
            // icon exists; otherwise it zooms fully out.
            if ( null != _roleIcon && _sceneId == Singleton<Scene>.Instance.Id )  //当前地图、当前场景
            {
                // Zooms to the maximum unless the scale is already within 0.1 of it.
                ScaleControl(_maxScale);
                Vector2 realCellSize = _content.cellSize;
                Vector2 roleIconPos = _roleIcon.transform.RectTransform().anchoredPosition;
                // Offsets the content by half a grid cell minus the role icon's anchored position,
                // multiplied by _maxScale because the content is now drawn at that zoom.
                _content.RectTransform().anchoredPosition = new Vector3((realCellSize.x/2 - roleIconPos.x) * _maxScale, (realCellSize.y/2 - roleIconPos.y) * _maxScale, 0f);
            }
            else
            {
                ScaleControl(-_maxScale);
            }
            // Updates icon visibility and counter-scaling for the new zoom.
            CouldShowIcon();
        }
        /// <summary>
        /// 设置左侧滚动条
        /// </summary>
        /// <param name="id"></param>
        private void SetLeftScroll(int id)
        {
            // Each call adds one tab to the left group for the given scene id.
            SceneData scene = Wrapper.SceneHash.GetUnit(id);
            Transform lineTransform = ResourceMgr.Instantiate("Prefabs/UI/Map/CurMapBigTab").transform;
            Utils.SetParent(_leftScroll.transform, lineTransform);
            Text mapName = Utils.FindComponent<Text>(lineTransform, "Text");
            // The language entry named by color is used as a format string with the scene name as
            // its argument; the handler below changes color, and both uses share the same captured
            // variable.
            string color = "ui_font_color_Defult";
            mapName.text = string.Format(Wrapper.Language.GetStr(color),Wrapper.Language.GetStr(scene.show_name));
            Toggle toggle = lineTransform.GetComponent<Toggle>();
            toggle.group = _leftScroll;
            // Turning a tab on resets the right list's y position, switches the map and refills
            // the portal list; turning it off only restores the default colour.
            toggle.onValueChanged.AddListener((bool on) =>
            {
                if (on)
                {
                    color = "ui_main_questWidget_Choice_color";
                    _rightScroll.transform.localPosition = new Vector3( _rightScroll.transform.localPosition.x, 0);
                    SetCurMap(id);
                    SetRightScroll(scene);
                }
                else
                {
                    color = "ui_font_color_Defult";
                }
                mapName.text = string.Format(Wrapper.Language.GetStr(color), Wrapper.Language.GetStr(scene.show_name));
            });
            int curMapId = Singleton<Scene>.Instance.Id;
            // Setting isOn runs the handler above when the value changes, so the tab for the
            // player's scene loads that scene's map and portal list.
            toggle.isOn = curMapId == id;
            // When the player is in none of scenes 10, 20 or 30, tab 10 is switched on instead.
            if (id == 10 && curMapId != 10 && curMapId != 20 && curMapId != 30)
            {
                toggle.isOn = true;
            }
        }
        /// <summary>
        /// 设置右侧滚动条(Portals表中entity_id在场景对应的layout中点位ID所传送的地图)
        /// </summary>
        /// <param name="scene">当前地图所对应场景ID</param>
        private void SetRightScroll(SceneData scene)
        {
            // GetData fills layouts and lastSmallMaps in parallel, with the portal for each layout
            // at the same index.
            List<LayoutData> layouts = new List<LayoutData>();
            List<PortalData> lastSmallMaps = new List<PortalData>();
            List<MapData> curMaps = new List<MapData>();
            GetData(scene, ref layouts, ref lastSmallMaps, ref curMaps);
            // Existing entries are hidden here and reused below, so switching scenes does not
            // recreate every entry.
            for (int i = 0; i < _rightScroll.transform.childCount; i++)
            {
                _rightScroll.transform.GetChild(i).gameObject.SetActive(false);
            }
            int k = 0;
            // For each layout, the first portal whose entity_id matches and that has map data in
            // curMaps produces one entry; a layout with no such portal produces nothing.
            foreach (LayoutData layout in layouts)
            {
                MapData map = null;
                for (int i = 0; i < lastSmallMaps.Count; i++)
                {
                    if (lastSmallMaps[i].entity_id == layout.entity_val)
                    {
                        map = FindMapData(curMaps, lastSmallMaps[i].id);
                        if (null != map)
                        {
                            GameObject smallMap = null;
                            // k counts the entries made so far; the first childCount entries reuse
                            // hidden children and the rest are instantiated.
                            if (k < _rightScroll.transform.childCount)
                            {
                                smallMap = _rightScroll.transform.GetChild(k).gameObject;
                                smallMap.SetActive(true);
                            }
                            else
                            {
                                smallMap = ResourceMgr.Instantiate("Prefabs/UI/Map/CurMapSmallTab");
                            }
                            k++;
                            // Setting the parent again and resetting the scale make reused and new
                            // entries look the same.
                            smallMap.transform.SetParent(_rightScroll.transform);
                            smallMap.transform.localScale = Vector3.one;
                            Utils.FindComponent<Text>(smallMap.transform, "Text").text = Wrapper.Language.GetStr(map.pice_name);
                            GameObject choose = smallMap.transform.Find("choose").gameObject;
                            Toggle toggle = smallMap.GetComponent<Toggle>();
                            toggle.group = _rightScroll;
                            // Each handler captures its own entry's map, so selecting an entry
                            // points the shared transfer button at that map.
                            toggle.onValueChanged.AddListener((bool isOn) =>
                            {
                                choose.SetActive(isOn);
                                if (isOn && _transferItem != null)
                                    _transferItem.Init(map, false);
                            });
                            // Only the first entry is selected, and the transfer item is set up
                            // right here as well, in case setting isOn did not run the handler.
                            toggle.isOn = k == 1;
                            choose.SetActive(toggle.isOn);
                            if (toggle.isOn && _transferItem != null)
                                //在场景表，layout表中的数据
                                _transferItem.Init(map, false);
                            // break stops after the first portal that produced an entry for this
                            // layout.
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 初始化图标(怪物栏和传送点)
        /// </summary>
        /// <param name="scene"></param>
        private void GetIcon(SceneData scene)
        {
            // The old roots are destroyed, with every icon and footprint under them, before new
            // ones are made.
            if (null != _otherRoot)
                base.Destroy(_otherRoot.gameObject);
            if (null != _moveGuideRoot)
                base.Destroy(_moveGuideRoot.gameObject);
            if (null != _monsterNameRoot)
                base.Destroy(_monsterNameRoot.gameObject);
            // Because of this creation order, portal icons draw above footprints and footprints
            // above monster names, since later siblings draw on top in Unity UI.
            _monsterNameRoot = CreateChild(_lastMap, "monsterNameRoot");
            _moveGuideRoot = CreateChild(_lastMap, "moveGuide");
            _otherRoot = CreateChild(_lastMap, "otherRoot");
            InitMonsterIcons(scene);
            InitPointIcons(scene);
        }
        /// <summary>
        /// 创建传送点图标
        /// </summary>
        /// <param name="parent">父节点</param>
        /// <param name="data">传送点布局layoutdata</param>
        /// <param name="scenePos">场景偏移</param>
        /// <param name="prefabPath">预制根路径</param>
        /// <param name="iconPath">Icon根路径</param>
        private GameObject CreateIcon(Transform parent, LayoutData data, Vector3 scenePos, string prefabPath,string iconPath="")
        {
            GameObject iconObj = ResourceMgr.Instantiate(prefabPath);
            Utils.SetParent(parent, iconObj.transform);
            // Converts a layout's world x and z to map coordinates by subtracting the start point
            // and then multiplying each axis by _scale.
            iconObj.transform.localPosition = new Vector3(data.x, data.z, 0) - scenePos;
            iconObj.transform.localPosition = new Vector3(iconObj.transform.localPosition.x * _scale.x, iconObj.transform.localPosition.y * _scale.y, 0);
            Image mapPortalIcon = Utils.FindComponent<Image>(iconObj.transform, "MapPortalIcon");
            if (mapPortalIcon != null)
            {
                // Icons made without an icon path have their portal image disabled; monster name
                // markers are made this way.
                if (string.IsNullOrEmpty(iconPath))
                {
                    mapPortalIcon.enabled = false;
                }
                else
                {
                    mapPortalIcon.sprite = ResourceMgr.LoadSprite(iconPath);
                    mapPortalIcon.SetNativeSize();
                }
            }
            return iconObj;
        }
        /// <summary>
        /// 创建怪物名称
        /// </summary>
        /// <param name="scene"></param>
        private void InitMonsterIcons(SceneData scene)
        {
            Wrapper.LayoutHash.GetLayouts(SpaceEntityType.SpcoMonster, scene.layout_id);
            // points maps point ids to the monster layout rows of this layout.
            var points = Wrapper.LayoutHash.GetMonsterPoints(scene.layout_id); //存了怪物点位的对应行数据 通过怪物点位id可获取(PointData表中)怪物名称

            List<PointData> names = Wrapper.Points.GetMonsterName(); //获取点位表中怪物名称和ID Luals:存了怪物名称的id和怪物名称
            Dictionary<string, LayoutData> monsterNameToPoint = new Dictionary<string, LayoutData>();
            for (int i = 0; i < names.Count; i++)
            {
                // Keys are localised names; when two monsters share a name, the first one is kept.
                if (points.ContainsKey(names[i].id)) //怪物名称对应的ID在point表中点位有对应的ID 将怪物名称和点位位于同一场景信息存入字典
                {
                    // When two monsters share a localised name, only the first one listed gets a
                    // marker.
                    string key = Wrapper.Language.GetStr(names[i].name);
                    if (!monsterNameToPoint.ContainsKey(key))
                        monsterNameToPoint.Add(key, points[names[i].id]);
                }
            }
            //执行后 所有在同一地图的怪物点都增加到字典中

            Vector3 start = new Vector3(_lastMapCol * _cellWidth + _maxX, _lastMapRow * _cellHeight + _maxZ, 0f) - _offSet; //获取场景偏移坐标信息
            foreach (string keys in monsterNameToPoint.Keys)
            {
                LayoutData monster = monsterNameToPoint[keys];
                GameObject monsterObject = CreateIcon(_monsterNameRoot, monster, start, "Prefabs/UI/Map/MapPortal",""); //创建小地图上的怪物图标
                // Monster markers do not take clicks.
                Utils.FindComponent<Image>(monsterObject.transform, "Button").raycastTarget = false;    //图标不响应点击
                Text text = monsterObject.GetComponent<Text>();     //给怪物图标添加名称
                if (null != text)
                    text.text = keys;
            }
        }
        /// <summary>
        /// 创建传送点
        /// </summary>
        /// <param name="scene"></param>
        private void InitPointIcons(SceneData scene)
        {
            // GetData fills these three lists in parallel.
            List<LayoutData> lastPointLayout = new List<LayoutData>();
            List<PortalData> lastSmallMaps = new List<PortalData>();
            List<MapData> curMaps = new List<MapData>();
            GetData(scene, ref lastPointLayout, ref lastSmallMaps, ref curMaps);
            Vector3 start = new Vector3(_lastMapCol * _cellWidth + _maxX, _lastMapRow * _cellHeight + _maxZ, 0f) - _offSet;
            foreach (LayoutData itemIcon in lastPointLayout)
            {
                // Each portal icon gets a MapItem bound to the first matching portal that has map
                // data; an icon with no match is still placed but left without a map.
                GameObject iconObj = CreateIcon(_otherRoot, itemIcon, start, "Prefabs/UI/Map/MapPortal", "Scene/Map/Icon/map_tag05");
                MapItem item = new MapItem();
                item.SetGameObject(iconObj);
                for (int k = 0; k < lastSmallMaps.Count; k++)
                {
                    if (lastSmallMaps[k].entity_id == itemIcon.entity_val)
                    {
                        MapData map = FindMapData(curMaps, lastSmallMaps[k].id);
                        if (null != map)
                        {
                            item.Init(map);
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 获得传送点的数据
        /// </summary>
        /// <param name="scene">当前场景/地图数据</param>
        /// <param name="lastPointLayout">创建传送点的Layout数据</param>
        /// <param name="lastSmallMaps">创建传送点的Portal数据</param>
        /// <param name="curMaps">创建传送点的Map数据</param>
        private void GetData(SceneData scene, ref List<LayoutData> lastPointLayout, ref List<PortalData> lastSmallMaps, ref List<MapData> curMaps)
        {
            int layoutId = scene.layout_id;
            // Portal exits and portal entries from this scene's layout are merged into one search
            // list.
            List<LayoutData> layoutsExit = Wrapper.LayoutHash.GetLayouts(SpaceEntityType.SpcoPortal, layoutId);//从Layout表中获取所有传送门数据
            List<LayoutData> layoutEnter = Wrapper.LayoutHash.GetLayouts(SpaceEntityType.SpcoPortalEntry, layoutId);//从Layout表中获取所有传送点数据
            List<LayoutData> layouts = new List<LayoutData>();
            layouts.AddRange(layoutsExit);
            layouts.AddRange(layoutEnter);                      // 得到传送门数据和传送点数据的总和
            // Walks the small-map portal list in order and, for each portal, takes the first
            // layout whose entity_val equals its entity_id, so both output lists follow the portal
            // order and stay index-aligned.
            for (int i = 0; i < Wrapper.Portals.GetSmallMaps().Count; i++)
            {
                int entityId = Wrapper.Portals.GetSmallMaps()[i].entity_id;
                for (int k = 0; k < layouts.Count; k++)
                {
                    if (layouts[k].entity_val == entityId)
                    {
                        lastPointLayout.Add(layouts[k]);
                        lastSmallMaps.Add(Wrapper.Portals.GetSmallMaps()[i]);           //添加传送点数据到所有传送门/点数据集合中
                        break;
                    }
                }
            }
            List<List<MapData>> maps = new List<List<MapData>>();
            maps.AddRange(Wrapper.MapData.GetUnits());                              //获取map表中所有地图数据
            // Map data is grouped per scene, and the group is picked from the scene id; scene 20
            // gives (20 / 10) - 1 = 1, the second group. curMaps is reassigned, which is why it is
            // passed by ref.
            int index = (scene.id / 10) - 1;
            curMaps = maps[index];                                                  //根据选中的地图选出相对应的数据
        }
        /// <summary>
        /// Returns the first map whose portal_id equals id, or null when none does.
        /// </summary>
        private MapData FindMapData(List<MapData> curMaps, int id)
        {
            for (int i = 0; i < curMaps.Count; i++)
            {
                if (curMaps[i].portal_id == id)
                    return curMaps[i];
            }
            return null;
        }
        private Transform CreateChild(GameObject map, string name)
        {
            GameObject gameobject = new GameObject(name);
            Utils.SetParent(map.transform, gameobject.transform);
            // With zero size, pivot and anchors, the node's origin sits at the parent's lower-left
            // corner, so icon positions under it are measured from that corner.
            RectTransform rect = gameobject.AddComponent<RectTransform>();
            rect.sizeDelta = Vector2.zero;
            rect.pivot = Vector2.zero;
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.zero;
            rect.ResetTransform();
            return gameobject.transform;
        }
    }
}
