/*
 * Manages chat bubbles over other players' heads, plus one separate bubble for the local player.
 * Init finds or creates BubbleRoot under the bottom canvas and registers three event handlers.
 * OnDestroy clears the bookkeeping, destroys the root's children and removes those handlers, so it
 * expects Init to have run. Bubbles for other players are pooled: _bubbles lists the pooled
 * objects, _bubbleItems maps each object to its BubbleItem, and _roleIDToGo maps a sender id to
 * the bubble that sender currently holds. A unit-removal event destroys the removed unit's bubble.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Lannono.UI.Base;
using Lannono.Base;
using Lannono.Logic.Culture;
using Lannono.Logic.Social;
using Lannono.UI.Common;
using Lannono.UI.Scene;
using Lannono.UI.Culture.Item;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.CS;

namespace Lannono.UI.Social.Chat
{
    public class BubbleMgr
    {
        public List<GameObject> _bubbles;
        Dictionary<GameObject, BubbleItem> _bubbleItems;
        Dictionary<UInt64, GameObject> _roleIDToGo;
        /// <summary>
        /// The local player's bubble lives under Canvas/MainRoleFlag, outside the pool and its
        /// maps.
        /// </summary>
        BubbleItem _mainRoleBubbleItem;

        Transform _root;

        public void Init() {
            var canvasBottom = Helper.UIRoot.Find("Canvas/Bottom").transform;
            _root = canvasBottom.Find("BubbleRoot");

            if (_root == null)
            {
                _root = new GameObject("BubbleRoot").transform;
                Utils.SetParent(canvasBottom, _root);
            }

            _bubbles = new List<GameObject>();
            _bubbleItems = new Dictionary<GameObject, BubbleItem>();
            _roleIDToGo = new Dictionary<UInt64, GameObject>();

            EvtDispatcher.Register((int)AllEvents.SOCIAL_CHAT_BUBBLE_OTHER, OnChatBubbleOther);
            EvtDispatcher.Register((int)AllEvents.SOCIAL_CHAT_BUBBLE_SELF, OnChatBubbleSelf);
            EvtDispatcher.Register((int)AllEvents.FIGHTUNIT_REMOVE, OnFightUnitRemove);
        }
       
        public void OnDestroy()
        {
            _bubbleItems.Clear();
            _bubbles.Clear();
            _roleIDToGo.Clear();
            Utils.DestroyChilds(_root);
            EvtDispatcher.Remove((int)AllEvents.SOCIAL_CHAT_BUBBLE_OTHER, OnChatBubbleOther);
            EvtDispatcher.Remove((int)AllEvents.SOCIAL_CHAT_BUBBLE_SELF, OnChatBubbleSelf);
            EvtDispatcher.Remove((int)AllEvents.FIGHTUNIT_REMOVE, OnFightUnitRemove);
        }
        private void OnFightUnitRemove(object obj)
        {
            // The payload is unboxed as UInt64, so the event must carry a boxed UInt64 or the cast
            // throws.
            if (_roleIDToGo.ContainsKey((UInt64)obj))
            {
                foreach (var item in _bubbles)
                {
                    if (item == _roleIDToGo[(ulong)obj])
                    {
                       
                        WidgetHotFixMgr.Instance.Destroy(item);
                    }
                }
                // Dropping the mapping makes the next message from this id take a bubble from the
                // pool again.
                _roleIDToGo.Remove((ulong)obj);
            }
        }
        private void OnChatBubbleSelf(object obj)
        {
            // Reuses the local player's bubble if a clone already sits under MainRoleFlag;
            // otherwise instantiates the prefab, wraps it in a new BubbleItem and parents it
            // there.
            Transform existing = Helper.UIRoot.Find("Canvas/MainRoleFlag/BubbleItem(Clone)");
            GameObject go = existing != null ? existing.gameObject : null;
            if (go == null)
            {
                Transform root = Helper.UIRoot.Find("Canvas/MainRoleFlag");
                go = ResourceMgr.Instantiate("Prefabs/UI/Social/Chat/BubbleItem");
                _mainRoleBubbleItem = new BubbleItem();
                _mainRoleBubbleItem.InitGameObject(go);
                Utils.SetParent(root, go.transform);
            }
            _mainRoleBubbleItem.Init(obj as ChatInfoItem);
            
        }
        private void OnChatBubbleOther(object obj)
        {
            ChatInfoItem CII = obj as ChatInfoItem;
            BubbleItem item = null;
            int idx = 0;
            // Destroyed Unity objects compare equal to null. This pass drops such entries, for
            // example bubbles destroyed by OnFightUnitRemove, so later code can call activeSelf
            // safely.
            while (idx < _bubbles.Count)
            {
                if(_bubbles[idx] == null)
                {
                    _bubbles.RemoveAt(idx);
                }
                else
                {
                    idx++;
                }
            }
            // A sender whose bubble is still visible keeps it; Init only replaces the text and
            // restarts the timer.
            if (_roleIDToGo.ContainsKey(CII.Sender) && _roleIDToGo[CII.Sender].activeSelf)
            {
                item = _bubbleItems[_roleIDToGo[CII.Sender]];
                item.Init(CII);
                return;
            }

            // Every inactive bubble is released from its sender. The first one is kept for reuse
            // and the rest are destroyed. Example: inactive at indices 1, 3 and 4 gives
            // firstNullID 1, while 3 and 4 are destroyed and removed from _bubbleItems.
            int num = 0;
            int firstNullID = 0;
            for (int i = 0; i < _bubbles.Count; i++)
            {
                if (!_bubbles[i].activeSelf)
                {
                    foreach (var item1 in _roleIDToGo)
                    {
                        if(item1.Value == _bubbles[i])
                        {
                            _roleIDToGo.Remove(item1.Key);
                            // Leaving the foreach right after Remove keeps the enumerator from
                            // running over the dictionary it just changed, which would throw.
                            break;
                        }
                    }
                    num++;
                    if (num == 1)
                    {
                        firstNullID = i;
                        continue;
                    }
                    if (num > 1)
                    {
                        WidgetHotFixMgr.Instance.Destroy(_bubbles[i]);
                        _bubbleItems.Remove(_bubbles[i]);
                    }
                }
            }
            // With no inactive bubble to reuse, a new one is created, added to both collections
            // and parented under BubbleRoot.
            if (num == 0)
            {
                item = CustomUI.Create<BubbleItem>("Social/Chat/BubbleItem");
                _bubbles.Add(item.gameObject);
                _bubbleItems.Add(item.gameObject, item);
                Utils.SetParent(_root, _bubbles[_bubbles.Count - 1].transform);
            }
            else
            {
                item = _bubbleItems[_bubbles[firstNullID]];
            }
            // Dictionary.Add throws on a duplicate key, so the sender is mapped only when absent.
            if (!_roleIDToGo.ContainsKey(CII.Sender))
            {
                _roleIDToGo.Add(CII.Sender, item.gameObject);
            }
            item.Init(CII);
        }
    }
}
