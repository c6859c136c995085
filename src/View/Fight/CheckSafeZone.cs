/*
 * Tracks the main role's distance to the nearest safe zone of the current scene and posts
 * localized system chat messages on entering or leaving it. The constructor finds the nearest zone
 * and reports in or out once. CheckZone then compares each new distance with the previous one.
 * Moving closer tests for crossing into the radius; moving away tests for crossing out and
 * searches for the nearest zone again.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Logic.Social;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using UnityEngine;

namespace Lannono.View.Fight
{
    class CheckSafeZone
    {
        private LayoutData _nearestZone;
        private float _preDistance;

        public CheckSafeZone()
        {
            Renew();
            if(_nearestZone == null)
            {
                return;
            }
            // A zone's entity_val is used as its radius; a distance equal to the radius counts as
            // inside.
            float radius = _nearestZone.entity_val;
            float curDistance = Vector3.Distance(SingletonBehaviour<Scene>.Instance.MainRole.transform.position,
                new Vector3(_nearestZone.x, _nearestZone.y, _nearestZone.z));
            if(curDistance <= radius)
            {
                SendMsg("ui_safezone_in");
            }
            else
            {
                SendMsg("ui_safezone_out");
            }
        }
        /// <summary>
        /// 刷新最近安全区位置
        /// </summary>
        private void Renew()
        {
            SceneData sceneData = DataMgr.Wrapper.SceneHash.GetUnit(Singleton<Lannono.Logic.Fight.Scene>.Instance.Id);
            var safeZones = LayoutHash.GetLayouts(SpaceEntityType.SetSafety, sceneData.layout_id);
            // Starting from MaxValue lets the first zone win, after which _preDistance holds the
            // nearest distance. With no zones _nearestZone stays null and CheckZone does nothing.
            _preDistance = float.MaxValue;
            _nearestZone = null;
            for (int i = 0; i < safeZones.Count; i++)
            {
                LayoutData zone = safeZones[i];
                float disOfTwo = Vector3.Distance(SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole.transform.position, 
                    new Vector3( zone.x, zone.y, zone.z));
                if (disOfTwo < _preDistance)
                {
                    _nearestZone = zone;
                    _preDistance = disOfTwo;
                }
            }
        }
        /// <summary>
        /// 检查主角与安全区的距离
        /// </summary>
        public void CheckZone()
        {
            if(_nearestZone == null) { return; }
            float curDistance = Vector3.Distance(SingletonBehaviour<Scene>.Instance.MainRole.transform.position,
                new Vector3(_nearestZone.x, _nearestZone.y, _nearestZone.z));
            // A distance equal to the last one is treated as moving closer.
            if (curDistance <= _preDistance)
            {
                InSafeZone(curDistance);
            }
            else
            {
                OutSafeZone(curDistance);
                // After moving away another zone may now be nearer, so the search runs again.
                Renew();
            }
            _preDistance = curDistance;
        }
        /// <summary>
        /// 主角进入安全区
        /// </summary>
        private void InSafeZone(float curDis)
        {
            var radius = _nearestZone.entity_val;
            // Inward crossing with radius 10: going from 11 to 9 sends the in message, while going
            // from 9 to 8 sends nothing.
            if(_preDistance > radius && curDis <= radius)
            {
                SendMsg("ui_safezone_in");
            }
        }
        /// <summary>
        /// 主角离开安全区
        /// </summary>
        private void OutSafeZone(float curDis)
        {
            var radius = _nearestZone.entity_val;
            // Outward crossing needs the previous distance strictly below the radius: with radius
            // 10, 9 to 11 sends out, but 10 to 11 does not.
            if (_preDistance < radius && curDis > radius)
            {
                SendMsg("ui_safezone_out");
            }
        }

        private void SendMsg(string msg)
        {
            // The argument is a language key; the localized text is posted to the system channel.
            msg = Language.GetStr(msg);
            Singleton<ChatMgr>.Instance.AddSelfMessage(ChannelType.SE_System, msg, 0, 0);
        }
    }
}
