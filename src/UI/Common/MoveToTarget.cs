/*
 * Drives automatic travel for the main role. For an entity request, it picks the target's layout
 * entry and Transfer chooses the route. If the target is in another scene, Transfer sends a
 * map-switch request through the portal of the map point nearest the target. If the target is in
 * the current scene, farther than the configured limit, and a map point is closer to it, the role
 * walks to that point behind a loading screen. Otherwise the caller walks directly. The target
 * fields and _scene/_layout are shared across calls, and SceneEnter uses them to repeat the
 * request after a scene load until arrival or Reset clears them.
 */
using Lannono.DataMgr;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.Base;
using Lannono.View.Fight;
using Lannono.Logic.Fight;
using UnityEngine;
using System;
using Lannono.UI.Scene;
using Lannono.UI.Base;
using LogicScene = Lannono.Logic.Fight.Scene;
using ViewScene = Lannono.View.Fight.Scene;
using Npc = Lannono.View.Fight.Npc;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Common
{
    /// <summary>
    /// Walks the main role to an entity or point, switching maps through a portal or a loading
    /// screen when needed; the target is kept until reached, death, NPC talk or the player's own
    /// move so it can resume after a scene load.
    /// </summary>
    public class MoveToTarget : Singleton<MoveToTarget>
    {
        private SceneData _scene;//目标场景
        /// <summary>
        /// 0 means there is no entity target, and SceneEnter then falls back to _targetPos.
        /// </summary>
        private int _targetID;//目标
        private LayoutData _layout;
        private SpaceEntityType _targetType;//目标类型
		/// <summary>
		/// Vector3.zero means there is no point target, so a target exactly at the origin is not
		/// resumed after a load.
		/// </summary>
		private Vector3 _targetPos;

		public MoveToTarget()
        {
            EvtDispatcher.Register(EventConst.Event_Scene_Load, SceneEnter);
            EvtDispatcher.Register(EventConst.Event_NPCTalk, OnNPCTalk);
            EvtDispatcher.Register(EventConst.Event_RoleDie, PlayerHandling);
            // The player's own move (the joystick, a map tap or teleport) drops the target too.
            EvtDispatcher.Register((int)Lannono.Logic.EvtType.PlayerHandling, PlayerHandling);
        }

        /// <summary>
        /// Runs only when the instance is collected; until then the handlers stay registered.
        /// </summary>
        ~MoveToTarget()
        {
            EvtDispatcher.Remove(EventConst.Event_Scene_Load, SceneEnter);
            EvtDispatcher.Remove(EventConst.Event_RoleDie, PlayerHandling);
            EvtDispatcher.Remove((int)Lannono.Logic.EvtType.PlayerHandling, PlayerHandling);
            EvtDispatcher.Remove(EventConst.Event_NPCTalk, OnNPCTalk);            
        }

        public int AutoMove(int targetID, SpaceEntityType targetType = SpaceEntityType.SpaceEntityType_None, Action callBack = null, bool isAutoFight = true)
        {
            // Requests made during a scene transition are dropped and return 0.
            if (Singleton<LogicScene>.Instance.SceneTransitioning)
			{				
                return 0;
			}
			_targetID = targetID;
			_targetType = targetType;
			// Sets _layout and _scene, which Transfer and the switch below read.
			FindScene();
			Vector3 pos = new Vector3(_layout.x, _layout.y, _layout.z);
			if (!Transfer(_scene.id, pos))
			{
				// The choice follows the found layout's own type, which for a SpaceEntityType_None
				// request can be any type.
				switch (_layout.entity_type)
				{
					case (int)SpaceEntityType.SpaceEntityType_Npc:
						GotoNPC();
						break;
					case (int)SpaceEntityType.SpaceEntityType_None:
					case (int)SpaceEntityType.SpaceEntityType_Monster:
					case (int)SpaceEntityType.SpaceEntityType_PA:
						GotoMonster(pos, callBack, isAutoFight);
						break;
					default:
						// Other types just walk there and clear the target on arrival.
						Move(new Vector3(_layout.x, _layout.y, _layout.z), () => { _targetID = 0; _targetPos = Vector3.zero; callBack?.Invoke(); });
						break;
				}
			}	
			if (_scene != null)
			{
				// Returns the target's scene id even when a switch or loading screen was started
				// instead of a walk.
				return _scene.id;
			}
            return 0;
        }

        /// <summary>
        /// 自动寻路
        /// </summary>
        /// <param name="targetPos"></param>
        /// <param name="sceneID"></param>
        public void AutoMove(Vector3 targetPos, int sceneID = 0)
        {
            if (Singleton<LogicScene>.Instance.SceneTransitioning)
            {                
                return;
            }
            Debug.LogError("Move pos");
			if (sceneID == 0)
			{
				// 0 stands for the current scene.
				sceneID = Singleton<LogicScene>.Instance.Id;
			}
			_targetPos = targetPos;
			_targetID = 0;
			_scene = Wrapper.SceneHash.GetUnit(sceneID);
			// A y of 0 is treated as unknown and replaced with the scene height at that spot.
			if (_targetPos.y == 0)
			{
				bool _;
				_targetPos.y = Singleton<LogicScene>.Instance.Height(targetPos, out _);
			}
			if (!Transfer(_scene.id, _targetPos))
			{
				// Clearing the target on arrival keeps SceneEnter from repeating the move.
				Move(_targetPos, () => { _targetPos = Vector3.zero; });
			}
		}

        public int GetTargetSceneID()
        {
            // Valid only after an AutoMove has set _scene; Reset sets it to null.
            return _scene.id;
        }

        /*
         * 找距离最近的
         * */
        private void FindScene()
        {
            _layout =  FindNearestLayout();
            _scene = Wrapper.SceneHash.GetSceneByLayout(_layout.id);
        }

        private LayoutData FindNearestLayout()
        {
            var layoutsArray = Wrapper.LayoutHash.GetLayout(_targetID);
            LayoutData layoutData = null;
            // The scene check uses only the first entry. In the current scene, the entry of the
            // wanted type nearest the player wins; for example, entries 30 and 12 away give the 12
            // one, and the result is null if none match. In another scene, the first entry is used
            // with no distance check.
            if(Singleton<LogicScene>.Instance.Id == Wrapper.SceneHash.GetSceneByLayout(layoutsArray[0].id).id)
            {
				Vector3 playerPos = SingletonBehaviour<ViewScene>.Instance.MainRole.transform.position;
				float minDis = float.MaxValue;
				foreach (LayoutData ld in layoutsArray)
				{
					if (ld.entity_type == (int)_targetType || _targetType == SpaceEntityType.SpaceEntityType_None)
					{
						float dis = Vector3.Distance(new Vector3(ld.x, ld.y, ld.z), playerPos);
						if (dis < minDis)
						{
							minDis = dis;
							layoutData = ld;
						}
					}
				}
			}
			else
            {
				layoutData = layoutsArray[0];
			}         
            return layoutData;
        }

		/// <summary>
		/// 是否 切图
		/// </summary>
		/// <param name="sceneID"></param>
		/// <param name="targetPos"></param>
		private bool Transfer(int sceneID, Vector3 targetPos)
		{
			// Stored before any checks so that SceneEnter can resume toward it after a scene load.
			_targetPos = targetPos;
			EvtDispatcher.Dispatch(EventConst.Event_OnOpenHouSeWindow, false);
			LayoutData pointData = GetNearestPointData(targetPos);
			// With no usable map point there is no shortcut, and the caller walks.
			if (pointData == null)
			{
				return false;
			}
			Vector3 portalPos = new Vector3(pointData.x, pointData.y, pointData.z);
			if (Singleton<LogicScene>.Instance.Id == sceneID)
			{				
				// Distances are truncated to ints. For example, with a limit of 50 and a target 80
				// away, a map point 20 from the target starts the loading-screen route, while one
				// 80 or more away keeps the direct walk.
				int dis = (int)Vector3.Distance(SingletonBehaviour<ViewScene>.Instance.MainRole.transform.position, targetPos);
				var miscData = Wrapper.MiscHash.GetUnit("move_max_distance");
				if (dis > miscData.value)
				{
					if ((int)Vector3.Distance(targetPos, portalPos) >= dis)
					{						
						return false;
					}					
					MoveContext ctx = new MoveContext(false, true, portalPos);
					EvtDispatcher.Dispatch(EventConst.Event_AutoMove, ctx, Helper.MainRole.Id);
					// LoadingWidget.OnDestroy dispatches Event_Scene_Load, which reaches
					// SceneEnter, before it runs the callback set below.
					var loadingWidget = Widget<LoadingWidget>.Create(LoadingWidget.WidgetPath);
					if (_targetID != 0)
					{
						// _targetID and _targetType are read when the loading screen closes, not
						// now, whereas targetPos below is captured now.
						loadingWidget.Init(() => { AutoMove(_targetID, _targetType); });
					}
					else
					{
						loadingWidget.Init(() => { AutoMove(targetPos); });
					}
					loadingWidget.PushLayoutEX(false);
					return true;
				}
			}
			else if (!Helper.MainRole.Playing.InPlaying)
			{
				Transfer(pointData);
				return true;
			}
			
			return false;
		}

		private void Transfer(LayoutData pointLayoutData)
		{
			// Event SceneTransitioning is sent with true before the switch request.
			EvtDispatcher.Dispatch((int)Logic.EvtType.SceneTransitioning, true);
			// The portal used is the first type-1 portal whose entity_id matches the point's
			// entity_val.
			PortalData portalData = GetNearestPortal(pointLayoutData);
			SpaceMapSwitchNtf req = new SpaceMapSwitchNtf();
			req.portal_id = portalData.id;
			// Only the request is sent here; the target fields stay set so SceneEnter can pick
			// them up.
			Helper.Channel.Send((int)CSProtoCode.SPACE_MAP_SWITCH_NTF, req);
		}

		/*
		* 同场景移动
		* */
		public void AutoMove(int sceneID, Vector3 pos)
        {
			// _scene is not set here, so GetNearestPointData searches the scene chosen by the
			// previous AutoMove.
			_targetID = 0;
			if (!Transfer(sceneID, pos))
			{
				Move(pos, null);
			}
		}

        private Vector3 GetNearestPoint(Vector3 targetPos)
        {
            var layoutData = GetNearestPointData(targetPos);
            return new Vector3(layoutData.x, layoutData.y, layoutData.z);
        }

        private Hades.Proto.FM.LayoutData GetNearestPointData(Vector3 targetPos)
        {
            // Candidates are map points of _scene whose entity_val is a small-map point id. The
            // one nearest the target, not the player, is chosen, or null when none qualify.
            var layoutsArray = Wrapper.LayoutHash.GetLayouts(SpaceEntityType.SpaceEntityType_Map_Point, _scene.layout_id);
            float minDis = float.MaxValue;
            LayoutData layData = null;
            var vals = Wrapper.Portals.GetSmallMapPointIDs();
            foreach (LayoutData ld in layoutsArray)
            {
                if (vals.Contains(ld.entity_val))
                {
                    Vector3 layPos = new Vector3(ld.x, ld.y, ld.z);
                    float dis = Vector3.Distance(targetPos, layPos);
                    if (dis < minDis)
                    {
                        minDis = dis;
                        layData = ld;
                    }
                }
            }
            return layData;
        }

        private Hades.Proto.FM.PortalData GetNearestPortal(Hades.Proto.FM.LayoutData pointData)
        {
            var portals = Wrapper.Portals.GetUnits();
            foreach (PortalData pd in portals)
            {
                if (pd.type == 1 && pd.entity_id == pointData.entity_val)
                {
                    return pd;
                }
            }
            return null;
        }

        private void GotoNPC()
        {
            Move(new Vector3(_layout.x, _layout.y, _layout.z), () =>
            {
                // The NPC is looked up before _targetID is cleared, then marked selected if it is
                // found.
                var npc = SingletonBehaviour<ViewScene>.Instance.GetNPC(_targetID);
                _targetID = 0;
                _targetPos = Vector3.zero;
                if (npc != null)
                {
                    ((Npc)npc).SetNPCSelected(true);
                }
            });
        }

        private void GotoMonster(Vector3 pos, Action callBack = null, bool isAutoFight = true)
        {
            Move(new Vector3(_layout.x, _layout.y, _layout.z), () =>
            {
				_targetID = 0;
				_targetPos = Vector3.zero;
				callBack?.Invoke();
                if(isAutoFight)
				{
					// On arrival, auto-fight is switched on through MenuWidget after the caller's
					// callback runs.
					Widget<MenuWidget>.GetWidget().OnAutoClicked(true);
				}
            });
        }

        private void Move(Vector3 pos, Action callBack)
        {
            // With no main role nothing moves and the callback never runs, so the target stays
            // set.
            if (Singleton<LogicScene>.Instance.MainRole != null)
            {
                // The break callback only logs, so an interrupted move keeps its target.
                Singleton<LogicScene>.Instance.MainRole.AutoMove(pos, 1,callBack,() => { Debug.Log("AUTOMOVE BREAK"); });
            }
        }

		private void SceneEnter(object obj)
		{
			// An entity target takes priority over a point target.
			if (_targetID != 0)
			{
				AutoMove(_targetID, _targetType);
			}
			else if(_targetPos != Vector3.zero)
            {
				AutoMove(_targetPos);
			}
		}

        private void PlayerHandling(object obj)
        {
			// Death and the player's own input both drop the target through Reset.
			Reset();
		}

		public void OnNPCTalk(object obj)
		{
			Reset();
		}

		private void Reset()
		{
			_scene = null;
			_targetID = 0;
			_layout = null;
			_targetPos = Vector3.zero;
		}
	}
}
