/*
 * Runs the minimap. Start reads the scene's table row to set the map name, sprite, scale and
 * origin, and a repeating TimerHeap timer calls Update, which refreshes once accumulated frame
 * time passes 0.15 seconds. Each refresh moves the map image so the main role stays centred,
 * prints the role's coordinates, and syncs one icon per living unit within 50 world units of the
 * main role. Icons are kept in _icons by unit id with a parallel _iconSigns mark table: all marks
 * are cleared, units still in range are re-marked, and unmarked icons are destroyed. The main
 * role's icon is held separately, drawn last and rotated to the role's heading.
 */
using System.Collections.Generic;
using System.Linq;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lannono.UI.Base;
namespace Lannono.UI.Scene
{
    using Common;
    using Logic.Fight;
    using View.Fight;
    using Map;
    using Widget = Base.Widget<MapWidget>;

    public class MapWidget : Widget
    {
        /// <summary>
        /// Uniform minimap scale from the scene table, applied to the map image's x and y.
        /// </summary>
        private float _IScale = 1;

        /// <summary>
        /// Subtracted from the map image's position on each refresh; scene 30 replaces it with its
        /// own pair in Start.
        /// </summary>
        public Vector3 _offSet = new Vector3(122f, 105f, 0);

        private Image _map;

        private Button _worldMap;
        private Text _mapName;

        private Text _position;

        private Transform _tfIconRoot;

        private Transform _tfIcon;

        /// <summary>
        /// Icons for other units only; the main role's icon lives in _iconMainRole.
        /// </summary>
        private Dictionary<ulong, GameObject> _icons;

        /// <summary>
        /// Keep marks per refresh: true means the unit was seen in range on the current pass.
        /// </summary>
        private Dictionary<ulong, bool> _iconSigns;

        private GameObject _iconMainRole;

        private float _curtime = 0f;

        /// <summary>
        /// Seconds of accumulated frame time between refreshes.
        /// </summary>
        private const float IUpdateTime = 0.15f;
        /// <summary>
        /// World-unit radius; units farther than this from the main role get no icon.
        /// </summary>
        private const float IMaxDistance = 50;

        /// <summary>
        /// Scene origin in world x/z with y 0, negated from the table values; UpDateMap places the
        /// map image from it.
        /// </summary>
        private Vector3 _test;
        
        private bool _hasMap;

        private Timer _timer;
        
        public override void Awake()
        {
            _tfIconRoot = transform.Find("Mask/IconRoot");
            _map = Utils.FindComponent<Image>(transform,"Mask/map");
            _tfIcon = transform.Find("Role");
            _mapName = Utils.FindComponent<Text>(transform, "Bg/Text_name");
            _worldMap = Utils.FindComponent<Button>(transform, "bg");
            _position = Utils.FindComponent<Text>(transform, "bg_pos/Text_position");
            // Repeating timer that calls Update; OnDestroy and Clear set DeleteTag to stop it.
            _timer = TimerHeap.CreateTimer(100, obj => Update(), null, true);
        }

        public override void Start()
        {
            base.Start();
            var sceneId = Lannono.Base.Singleton<Lannono.Logic.Fight.Scene>.Instance.Id;
            var mapName = SceneHash.GetUnit(sceneId).minimap_name;
            _icons = new Dictionary<ulong, GameObject>();
            _iconSigns = new Dictionary<ulong, bool>();
            var scene = SceneHash.GetUnit(sceneId);
            _mapName.text = scene.show_name;
            var map = ResourceMgr.LoadSprite("Scene/Map/" + mapName);
            // With no sprite the map button shows a prompt instead, except for scene type 1, which
            // still counts as having a map over a black image.
            _hasMap = map != null;
            if (_hasMap)
            {
                _map.sprite = map;
                _map.color = Color.white;
            }
            else
            {
                if (scene.type == 1)
                {
                    _hasMap = true;
                }
                _map.color = Color.black;
            }
            _IScale =  SceneHash.GetUnit(sceneId).minimap_scale;
            _map.transform.localScale = new Vector3(_IScale,_IScale,1);
            _worldMap.onClick.AddListener(OnOpenCurMap);

            _test = new Vector3(-scene.origin_x, 0.0f, -scene.origin_z);

            if (sceneId == 30)
            {
                _offSet = new Vector3(114f, 111f, 0);
            }

        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            _timer.DeleteTag = true;
        }

        public override void Update()
        {
            // Scene id 0 or a missing view main role skips the refresh, since WorldPosToUIPos
            // reads the main role's transform.
            if (Lannono.Base.Singleton<Lannono.Logic.Fight.Scene>.Instance.Id == 0)
            {
                return;
            }
            if (SingletonBehaviour<View.Fight.Scene>.Instance.MainRole == null ||
                SingletonBehaviour<View.Fight.Scene>.Instance.MainRole.transform == null )
            {
                return;
            }
            _curtime += Time.deltaTime;
            // Example: at 0.04 s per tick the fourth tick reaches 0.16 and refreshes; the counter
            // restarts at 0, dropping the 0.01 overshoot.
            if (_curtime > IUpdateTime)
            {
                _curtime = 0;
                UpDateMap();
                UpdatePoint();
            }
        }
        
        private void UpDateMap()
        {
            var sceneId = Lannono.Base.Singleton<Lannono.Logic.Fight.Scene>.Instance.Id;
            var scene = SceneHash.GetUnit(sceneId);

            var sca = _map.rectTransform.sizeDelta.x /
                      (scene.cell_width * scene.cell_col_count);

            var pos = SingletonBehaviour<View.Fight.Scene>.Instance.MainRole.transform.localPosition;
            var canvasPos = _map.RectTransform().sizeDelta;
            var t = WorldPosToUIPos(_test);
            // The offset is origin minus role position in x/z, so moving the role +10 in x shifts
            // the map -10 in x, keeping the role centred; _offSet then adds a fixed shift.
            _map.transform.localPosition = t - _offSet;
            // Adds the scene origin back to the role's local position and truncates toward zero,
            // e.g. x 12.7 with origin 100 shows 112.
            _position.text = ((int) (pos.x + scene.origin_x)).ToString() + 
                             "," + ((int)(pos.z + scene.origin_z)).ToString();
        }

        private void UpdatePoint()
        {
            // The first refresh, with no icons at all, builds the list from scratch and returns;
            // later refreshes update in place.
            if (_icons.Count == 0 && _iconMainRole == null)
            {
                ResetIconList();
                return;
            }
            UpdateIconList();
        }

        private void UpdateMainRoleAngle()
        {
            // 360 minus yaw turns the world heading into a UI z-rotation with the opposite turning
            // sense; yaw 90 gives z 270.
            _iconMainRole.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 360 - SingletonBehaviour<View.Fight.Scene>.Instance.MainRole.transform.localRotation.eulerAngles.y);
        }

        private void ResetIconList()
        {
            var mainRoleId = Lannono.Base.Singleton<Lannono.Logic.Fight.Scene>.Instance.MainRole.Id;
            // Placed at the icon root's origin, because every icon position is relative to the
            // main role.
            CreateIcon(EMapRoleType.MainRole, mainRoleId).transform.localPosition = Vector3.zero;
            foreach (var unit in Lannono.Base.Singleton<Lannono.Logic.Fight.Scene>.Instance.Units())
            {
                var id = unit.Id;
                if (!unit.IsAlive || id == mainRoleId || Vector3.Distance(unit.Position, SingletonBehaviour<View.Fight.Scene>.Instance.MainRole.transform.position) > IMaxDistance)
                {
                    continue;
                }
                CreateIcon(GetRoleType(unit.GetType()), id).transform.localPosition = WorldPosToUIPos(unit.Position);
                // Either re-marks an existing entry or adds one, keeping the mark table aligned
                // with _icons.
                if (_iconSigns.ContainsKey(id))
                {
                    SetSign(id, true);
                }
                else
                {
                    _iconSigns.Add(id,true);
                }
            }
            // Drawn last so the main role's icon sits on top of the others.
            _iconMainRole.transform.SetAsLastSibling();
            UpdateMainRoleAngle();
        }

        private void SetSign(ulong id,bool value)
        {
            // Unknown ids are ignored, not added.
            if (_iconSigns == null || !_iconSigns.ContainsKey(id))
            {
                return;
            }
            _iconSigns[id] = value;
        }

        private void SetAllSign(bool value)
        {
            var ids = _iconSigns.Keys.ToArray();
            if (ids == null || ids.Length == 0)
            {
                return;
            }
            for (int i = 0,length = ids.Length; i < length; ++i)
            {
                _iconSigns[ids[i]] = value;
            }
        }

        private void ClearIcon()
        {

            // Keys are copied first because DestroyIcon removes entries from the table during the
            // loop.
            var arr = _iconSigns.Keys.ToArray();
            if (arr == null || arr.Length == 0)
            {
                return;
            }

            for (int i = 0, length = arr.Length; i < length; ++i)
            {
                if (_iconSigns[arr[i]] == false)
                {
                    DestroyIcon(arr[i]);
                }
            }
        }

        /// <summary>
        /// Besides destroying every icon and emptying both tables, this stops the refresh timer, so
        /// the minimap stays empty afterwards.
        /// </summary>
        private void Clear()
        {
            var ks = _icons.Keys.ToArray();
            if (ks == null || ks.Length == 0)
            {
                return;
            }

            for (int i = 0, length = ks.Length; i < length; ++i)
            {
                DestroyIcon(ks[i]);
            }

            _timer.DeleteTag = true;
            _icons.Clear();
            _iconSigns.Clear();
            
            if (_iconMainRole != null)
            {
                Destroy(_iconMainRole);
            }
        }

        private void UpdateIconList()
        {
            var mainRole = SingletonBehaviour<View.Fight.Scene>.Instance.MainRole;
            // Mark phase: every mark starts false, units found in range set theirs true, and
            // ClearIcon destroys the rest; a unit that walks beyond 50 units stays false and loses
            // its icon on this pass.
            SetAllSign(false);
            foreach (var unit in Lannono.Base.Singleton<Lannono.Logic.Fight.Scene>.Instance.Units())
            {
                // Unlike ResetIconList, this also skips units without a Transform.
                if (!unit.IsAlive || unit.Transform == null 
                    || unit.Id == Lannono.Base.Singleton<Lannono.Logic.Fight.Scene>.Instance.MainRole.Id
                    || Vector3.Distance(unit.Position, mainRole.transform.position) > IMaxDistance)
                {
                    continue;
                }
                var id = unit.Id;
                if (_icons.ContainsKey(id))
                {
                    SetSign(id, true);
                    // Existing icons only move; the sprite chosen at creation is kept.
                    _icons[id].transform.localPosition = WorldPosToUIPos(unit.Position);
                }
                else
                {
                    CreateIcon(GetRoleType(unit.GetType()), id).transform.localPosition = WorldPosToUIPos(unit.Position);
                    if (_iconSigns.ContainsKey(id))
                    {
                        _iconSigns[id] = true;
                    }
                    else
                    {
                        _iconSigns.Add(id,true);
                    }
                }
            }
            ClearIcon();
            _iconMainRole.transform.SetAsLastSibling();
            UpdateMainRoleAngle();
        }

        /// <summary>
        /// Each icon is a clone of the template under "Role", activated and parented to the icon
        /// root; non-main-role icons go into _icons with Add, which throws on a duplicate id.
        /// </summary>
        private GameObject CreateIcon(EMapRoleType type, ulong id)
        {
            var icon = Object.Instantiate(_tfIcon.gameObject);
            icon.SetActive(true);
            Utils.SetParent(_tfIconRoot, icon.transform);
            InitMapIconItem(type, icon);
           if (type == EMapRoleType.MainRole)
           {
               _iconMainRole = icon;
           }
           else
            {
                 _icons.Add(id, icon);
            }
            return icon;
        }

        private void DestroyIcon(ulong id)
        {
           // An id without an icon only has its mark removed.
           if(_icons.ContainsKey(id))
           {
                Destroy(_icons[id].gameObject);
           }
            _icons.Remove(id);
            _iconSigns.Remove(id);
        }

        /// <summary>
        /// Exact type match: subclasses of Monster or Npc fall through to Role.
        /// </summary>
        private EMapRoleType GetRoleType(System.Type type)
        {
            var retSprite = EMapRoleType.Role;
            if (type == typeof(Logic.Fight.Monster))
            {
                retSprite = EMapRoleType.Monster;
            }
            else if (type == typeof(Logic.Fight.Npc))
            {
                retSprite = EMapRoleType.Npc;
            }

            return retSprite;
        }
        
        private Vector3 WorldPosToUIPos(Vector3 pos)
        {
            // The offset from the main role in world x/z becomes UI x/y at one UI unit per world
            // unit, with height dropped; a unit at +3 x and +4 z lands at (3, 4, 0).
            var relPos = pos - SingletonBehaviour<View.Fight.Scene>.Instance.MainRole.transform.position;
            return new Vector3(relPos.x, relPos.z, 0);
        }

        private void OnOpenCurMap()
        {

            if (!_hasMap)
            {
                PromptBoxMgr.Open(Language.GetStr("ui_text_cannotusemap"), 1);
            }
            else
            {
                MainTopWidget.CreateTopAndWidget<CurMap>("ui_text_map"); 
                Widget<MenuWidget>.GetWidget().PlayTopBtnAni(false);
            }

        }

        public void InitMapIconItem( EMapRoleType type,GameObject go)
        {
            var icon = Utils.FindComponent<Image>(go.transform, "icon");
            switch (type)
            {
                case EMapRoleType.Monster:
                    icon.sprite = ResourceMgr.LoadSprite("Scene/Map/Icon/ui_minimap_monster");
                    break;
                case EMapRoleType.Npc:
                    icon.sprite = ResourceMgr.LoadSprite("Scene/Map/Icon/ui_minimap_npc");
                    break;
                case EMapRoleType.MainRole:
                    icon.sprite = ResourceMgr.LoadSprite("Scene/Map/Icon/ui_minimap_player");
                    // The main role's background image is made clear so only its inner icon shows.
                    go.GetComponent<Image>().color = Color.clear;
                    break;
                case EMapRoleType.Role:
                    icon.sprite = ResourceMgr.LoadSprite("Scene/Map/Icon/ui_minimap_other");
                    break;
                case EMapRoleType.TeamRole:
                    icon.sprite = ResourceMgr.LoadSprite("Scene/Map/Icon/ui_minimap_team");
                    break;
                // Transfer and unlisted types keep the template's sprite.
                case EMapRoleType.Transfer:
                    break;
                default:
                    break;
            }
        }
    }
}
