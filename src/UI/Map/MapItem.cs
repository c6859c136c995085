/*
 * Binds one portal entry to a map table row and, on click, asks the server to switch the player to
 * that portal. The entry can be a row in the right-side list, the transfer button or an icon on
 * the map. Init stores the row and hooks the button. OnTeleportClick dispatches PlayerHandling,
 * sends SpaceMapSwitchNtf with the row's portal id and closes the layout.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.View;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Map
{
    public class MapItem : MonoBehaviourEx
    {
        private Text _text;
        private Button _btn;
        private MapData _map;

        public override void Awake() { }

        /// <summary>
        /// changeText is false for the transfer button, so its fixed label is kept.
        /// </summary>
        public void Init(MapData map, bool changeText = true)
        {
            _btn = Base.Utils.FindComponent<Button>(transform, "Button");

            _map = map;
            if (changeText)
            {
                _text = transform.GetComponent<Text>();
                _text.text = Wrapper.Language.GetStr(_map.pice_name);
            }
            // Removing before adding leaves one click handler when Init runs again on the same
            // object, as SetRightScroll does with the transfer button.
            _btn.onClick.RemoveListener(OnTeleportClick);
            _btn.onClick.AddListener(OnTeleportClick);
        }

        private void OnTeleportClick()
        {
            string curWidgetName = SceneManager.GetActiveScene().name;
            // The active Unity scene name is compared with the map id as text; when they match,
            // the portal's layout point is looked up, and the last matching point wins.
            if (curWidgetName == _map.id.ToString())
            {
                int entityId = Wrapper.Portals.GetUnit(_map.portal_id).entity_id;  // 根据传送点Portal表中map对应的传送点id获取点位的id
                int layoutId = Wrapper.SceneHash.GetUnit(_map.id).layout_id;       // 根据map id 获取场景表中layout 对应的id值
                Vector3 pointPos = new Vector3();
                foreach (LayoutData point in Wrapper.LayoutHash.GetUnit(layoutId))
                {
                    if (point.entity_val == entityId)
                    {
                        pointPos.x=point.x;
                        pointPos.y=point.y;     // 获取到当前场景下该point点位
                        pointPos.z=point.z;
                    }
                }
            }
            EvtDispatcher.Dispatch((int)Logic.EvtType.PlayerHandling);
            SpaceMapSwitchNtf ntf = new SpaceMapSwitchNtf();
            ntf.portal_id = _map.portal_id;
            Helper.Channel.Send(MsgNo.SpaceMapSwitchNtf, ntf);
            // The map closes before the loading widget is pushed, and that widget is only shown
            // when the active scene name matched the map id.
            WidgetMgr.PopLayout();
            if (curWidgetName == _map.id.ToString())
            {
                Widget<Common.LoadingWidget>.Create(Common.LoadingWidget.WidgetPath).PushLayoutEX(false);
            }
        }
    }
}
