/*
 * Walks a chain of dialog table entries. Do stores a callback and loads the current id, copies
 * speaker and content into one reused DialogInfo, and advances _dlgId to the entry's next_id; an
 * id of zero hands null to the callback instead. AudioLoadOver attaches a loaded clip and delivers
 * the info. TimingDialog adds a frame-time accumulator that reports when the entry's time has
 * passed.
 */
using System;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using UnityEngine;

namespace Lannono.UI.Story
{
    public class DialogInfo
    {
        public string name;
        public string content;
        public Sprite img;
        public AudioClip clip;
    }


    public class Dialog
    {
        protected int _dlgId;
        protected DialogData _dlgData;

        private DialogInfo info;

        public Dialog(int dlgId)
        {
            _dlgId = dlgId;
        }

        protected void GetDlgInfo(int dlgId)
        {
            if (dlgId == 0)
            {
                refreshData(null);
                return;
            }

            _dlgData = DialogHash.GetUnit(dlgId);
            // Advancing here means the next Do call loads the following entry; for example, entry
            // 3 with next_id 4 leaves _dlgId at 4.
            _dlgId = _dlgData.next_id;

            if (info == null)
            {
                info = new DialogInfo();
            }

            info.name = _dlgData.speaker.ToString();
            info.content = _dlgData.content;
            info.img = null;
        }

        private Action<DialogInfo> refreshData;

        /// <summary>
        /// //更新对话数据我面板数据
        /// </summary>
        public void Do(Action<DialogInfo> refreshData)
        {
            // Each Do call replaces the callback, so only the latest caller receives the data.
            this.refreshData = null;
            this.refreshData = refreshData;
            GetDlgInfo(_dlgId);
        }

        public void AudioLoadOver(UnityEngine.Object obj)
        {
            info.clip = obj as AudioClip;
            // Needs an earlier Do call with a nonzero id, because info and refreshData are only
            // set there.
            refreshData(info);
        }
    }

    public class TimingDialog : Dialog
    {
        public float timer;

        public TimingDialog(int dlgId) : base(dlgId)
        {
        }

        public bool UpdateTime()
        {
            // A zero timer counts as the first call: it returns true at once and seeds a tiny
            // nonzero value, so later calls accumulate instead of firing again.
            if (timer == 0)
            {
                Debug.Log("timer:" + timer);
                timer = 0.00001f;
                return true;
            }
            timer += Time.deltaTime;
            // Fires when timer lies between the entry's time and twice that time plus two frame
            // deltas. With time 3, it fires anywhere from 3 to about 6, then resets to near zero.
            if (0 <= timer - _dlgData.time && timer - _dlgData.time <= _dlgData.time + 2 * Time.deltaTime)
            {
                Debug.Log("timer:" + timer);
                timer = 0.00001f;
                return true;
            }
            return false;
        }

    }

}
