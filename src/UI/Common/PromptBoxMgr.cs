/*
 * Shows localized prompt messages, either in one shared box or as a stack of queued boxes. Open
 * translates the content key first. Type 1 (eType_Max5) then goes to the queue, and any other
 * value goes to the single _box. Once the queue holds _IMaxBoxNum boxes, it reuses its oldest box,
 * and SetPosition restacks all queued boxes after each open. Clear cancels the timers and destroys
 * every box on both paths.
 */
using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace Lannono.UI.Common
{
    /// <summary>
    /// 提示框管理器
    /// </summary>
    public static class PromptBoxMgr
    {
        private enum EPromptBoxType
        {
            eType_Only1 = 0,
            eType_Max5 = 1,
        }

        /// <summary>
        /// Type values callers pass to Open by name; OneBtn is the one shared box.
        /// </summary>
        public enum EPromptBtnType
        {
            /// <summary>
            /// Only the single-box value is exposed here, so named callers reach the shared box.
            /// The stacked path needs type 1 passed as an int.
            /// </summary>
            OneBtn = (int)EPromptBoxType.eType_Only1,
        }

        /// <summary>
        /// Maximum number of _I boxes
        /// </summary>
        public static int _IMaxBoxNum;

        private static Queue<PromptBox> _boxs;

        static PromptBoxMgr()
        {
            // The argument is only the queue's starting capacity. It does not limit the size,
            // which Open enforces itself.
            _boxs = new Queue<PromptBox>(_IMaxBoxNum);
        }

        private static PromptBox _box;

        public static void Open(string content, int type = (int)EPromptBoxType.eType_Only1)
        {
            content = Language.GetStr(content);
            if (type == (int) EPromptBoxType.eType_Max5)
            {
                if (_boxs.Count >= _IMaxBoxNum)
                {
                    // The oldest box is dequeued, re-initialized and enqueued again, so it moves
                    // to the tail and counts as the newest. SetActive(false) before Init switches
                    // it off and on again.
                    var box = _boxs.Dequeue();
                    _boxs.TrimExcess();
                    if (box != null)
                    {
                        box.SetActive(false);
                        box.Init(content);
                        _boxs.Enqueue(box);
                    }
                    else
                    {
                        box = new PromptBox();
                        box.Init(content);
                        _boxs.Enqueue(box);
                    }
                }
                else
                {
                    PromptBox box = new PromptBox();
                    box.Init(content);
                    _boxs.Enqueue(box);
                }
                SetPosition();
            }
            else
            {
                if (_box != null)
                {
                    // Cancelling the old timer and hiding the box lets Init show the new text with
                    // a fresh timer, so the previous timer cannot close it early.
                    _box.CancelInvoke();
                    _box.gameObject.SetActive(false);
                }
                else
                {
                    _box = new PromptBox();
                }
                _box.Init(content);
            }
        }

        /// <summary>
        /// 设置位置
        /// </summary>
        private static void SetPosition()
        {
            // Queue order is oldest first, so the oldest box gets the greatest height and the
            // newest sits at 0. With 3 boxes, indices 0, 1 and 2 get y = 80, 40 and 0.
            int index = 0;
            foreach (var b in _boxs)
            {
                if (b != null)
                {
                    b.transform.localPosition = new Vector3(0f, (_boxs.Count - 1 - index) * 40, 0f);
                }
                // index advances even for null entries, so the other boxes keep their slots.
                index++;
            }
        }

        /// <summary>
        /// 清空队列
        /// </summary>
        public static void Clear()
        {
            while (_boxs.Count > 0)
            {
                var prompt = _boxs.Dequeue();
                if (prompt != null)
                {
                    // Timers are cancelled before destroying, so no pending timer later tries to
                    // hide a destroyed object.
                    prompt.CancelInvoke();
                    UnityEngine.Object.Destroy(prompt.gameObject);
                }
            }


            if (_box != null)
            {
                _box.CancelInvoke();
                UnityEngine.Object.Destroy(_box.gameObject);
                _box = null;
            }
        }
    }
}
