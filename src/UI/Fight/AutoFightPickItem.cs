/*
 * Pick-item behaviour for automatic play. It collects drop ids from FIGHT_DROP_ITEM events and
 * removes them on FIGHT_DROP_ITEM_PICK events or after a successful walk to the item. Each Run
 * walks toward the first listed drop whose entity still exists, and reports true while such a drop
 * is found. The whole list expires 120 seconds after the latest drop. While walking, the distance
 * is checked every 5 seconds, and a new path is planned when the role is still more than 1 unit
 * away.
 */
using System;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Logic.Fight;
using Lannono.UI.Base;
using Lannono.UI.Scene;
using Lannono.View;
using Lannono.View.Fight;
using ProtoBuf;
using UnityEngine;

namespace Lannono.UI.Fight
{
    public class AutoFightPickItem : IAutoFight
    {
        private bool _picking;
        private Vector3 _itemPos = Vector3.zero;

        private List<ulong> _dropItems;
        private bool _goToPick;
        private float _timer;
        /// <summary>
        /// Each new drop pushes this deadline to now plus 120. For example, drops at t=10 and t=100
        /// move the deadline from 130 to 220.
        /// </summary>
        private float _dropItemsRenewTime;

        public AutoFightPickItem()
        {
            _dropItems = new List<ulong>();
            EvtDispatcher.Register((uint)Notifies.FIGHT_DROP_ITEM, OnFightDropItem);
            EvtDispatcher.Register((uint)Notifies.FIGHT_DROP_ITEM_PICK, OnFightDropItemPick);
        }

        public void OnDestroy()
        {
            EvtDispatcher.Remove((uint)Notifies.FIGHT_DROP_ITEM, OnFightDropItem);
            EvtDispatcher.Remove((uint)Notifies.FIGHT_DROP_ITEM_PICK, OnFightDropItemPick);
        }

        public bool Run()
        {
            if (!Helper.MainRole.AutoFight.AutoPick)
            {
                return false;
            }

            if (Time.time > _dropItemsRenewTime)
            {
                _dropItems.Clear();
            }

            //安全距离
            if (_goToPick && Time.time - _timer > 5f)
            {
                _timer = Time.time;
                // After 5 seconds, a role still more than 1 unit from the item clears _goToPick,
                // so FindItem below issues a fresh move.
                if (Vector3.Distance(_itemPos, SingletonBehaviour<View.Fight.Scene>.Instance.MainRole.transform.position) > 1f)
                {
                    _goToPick = false;
                }
            }

            if (!_goToPick)
            {
                FindItem();
            }

            if (_dropItems.Count == 0)
            {
                _goToPick = false;
                _picking = false;
            }

            return _picking;
        }

        private void FindItem()
        {
            for (int i = 0; i < _dropItems.Count; ++i)
            {
                var itemId = _dropItems[i];
                var entity = SingletonBehaviour<View.Fight.Scene>.Instance.GetEntity(itemId);
                // Ids whose entity is not found are skipped but stay in the list.
                if (entity != null)
                {
                    //拾取目标时可能还在寻路中
                    if (!SingletonBehaviour<View.Fight.Scene>.Instance.MainRole.Busy())
                    {
                        var eventPos = entity.transform.position;
                        _goToPick = true;
                        _itemPos = eventPos;
                        // The success callback removes the id and chains to the next drop. The
                        // failure callback only clears _goToPick, so the next Run tries again.
                        Singleton<Logic.Fight.Scene>.Instance.MainRole.AutoMove(eventPos, 1f, () => { PickingSucceed(itemId); },
                            () =>
                            {
                                _goToPick = false;
                            });
                        _timer = Time.time;
                    }

                    // _picking is set even when the role is busy and no move was issued, so
                    // AutoFight stays in the pick state until the role is free.
                    _picking = true;
                    return;
                }
            }

            _picking = false;
        }

        private void PickingSucceed(ulong id)
        {
            if (_dropItems.Contains(id))
            {
                _dropItems.Remove(id);
            }

            _goToPick = false;
            FindItem();
        }

        public void Start(bool start)
        {
            if (Singleton<Logic.Fight.Scene>.Instance.MainRole == null)
            {
                return;
            }

            if (start)
            {
                // With automatic play on, the role's PickItem follows the AutoPick setting; with
                // it off, PickItem is set to true.
                Singleton<Logic.Fight.Scene>.Instance.MainRole.PickItem = Helper.MainRole.AutoFight.AutoPick;
            }
            else
            {
                Singleton<Logic.Fight.Scene>.Instance.MainRole.PickItem = true;
            }
            _goToPick = false;
        }

        void OnFightDropItem(object obj)
        {
            _dropItemsRenewTime = Time.time + 120;
            // The argument must be a boxed ulong or the cast throws. The same id can be added more
            // than once, and List.Remove removes only the first match.
            _dropItems.Add((ulong) obj);
        }

        void OnFightDropItemPick(object obj)
        {
            if (_dropItems.Contains((ulong) obj))
            {
                _dropItems.Remove((ulong) obj);
            }
        }

        public AutoFight.AutoFightState State()
        {
            return AutoFight.AutoFightState.AFS_PickItem;
        }
    }
}
