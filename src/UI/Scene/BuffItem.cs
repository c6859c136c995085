/*
 * Shows one buff icon, with its layer count, a cooldown fill and a tap-to-show tooltip. Init reads
 * the buff's data and timing and converts the remaining duration into an end time on Unity's
 * Time.time clock. A 100-unit timer created in Awake calls OnUpdate, which hides the tooltip after
 * ShowInfoTime seconds and advances the cooldown fill. Both OnDestroy and Close flag that timer.
 */
using Lannono.Base;
using Lannono.Logic.Fight;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Proto.FM;

namespace Lannono.UI.Scene
{
    class BuffItem : CustomUI
    {
        private Image _icon;
        private Image _cd;
        private Text _layers;
        private Button _btn;
        private GameObject _info;

        public BuffData Buff { get;set; }
        /// <summary>
        /// The Time.time at which the buff runs out. It stays 0 until Init runs, so SetCDImg
        /// changes nothing before then.
        /// </summary>
        private float _endTime;
        private float _stayTime;
        /// <summary>
        /// Holds the Time.time of the last tap. A new tap restarts the one-second tooltip window.
        /// </summary>
        private float _infoTime;
        private const float ShowInfoTime = 1f;
        private Timer _timer;

        public override void Awake()
        {
            _icon = Utils.FindComponent<Image>(transform, "icon");
            _layers = Utils.FindComponent<Text>(transform, "Text_layer");
            _cd = Utils.FindComponent<Image>(transform, "Image_CD");
            _btn = transform.GetComponent<Button>();
            _btn.onClick.AddListener(ShowInfomation);
            _info = transform.Find("Bg_info").gameObject;
            _info.SetActive(false);
            _endTime = 0f;
			_timer = Helper.TimerHeap.CreateTimer(100, OnUpdate);
        }

        public override void OnDestroy()
        {
			_timer.DeleteTag = true;
        }

        public override void Close()
        {
			_timer.DeleteTag = true;
            base.Close();
        }

        private void OnUpdate(object obj)
        {
            // Skips the tick once the object behind this item no longer exists.
            if (null == gameObject)
                return;
            SetInfo();
            SetCDImg();
        }

        private void SetCDImg()
        {
            float t = _endTime - Time.time;
            if (t > 0f)
                _cd.fillAmount = 1 - t / _stayTime;
        }

        private void SetInfo()
        {
            if (_info.activeSelf && _infoTime + ShowInfoTime < Time.time)
            {
                _info.SetActive(false);
            }
        }

        public void Init(int buffId, Buff buff)
        {
			Buff = buff.GetData();
            _icon.sprite = ResourceMgr.LoadSprite("Fight/Buff/Icon/" + Buff.icon);
            var t = buff.GeteElapseSeconds();
            _stayTime = buff.GetTotalSecondTime();
            // For example, a buff of 10 seconds total with 3 already elapsed ends at now + 7.
            _endTime = Time.time + _stayTime - t;
            // A single layer shows no number, so the count only appears at 2 or more.
            if (buff.Overlap > 1)
            {
                _layers.text = buff.Overlap.ToString();
            }

            // Type 2 buffs are tinted red here and use red tooltip text in ShowInfomation. Other
            // types use green tooltip text.
            if (Buff.type == 2)
                _icon.color = Color.red;
        }

        private void ShowInfomation()
        {
			Utils.FindComponent<Text>(_info.transform, "Text_info").text = DataMgr.Wrapper.Language.GetStr(Buff.tips);
			Utils.FindComponent<Text>(_info.transform, "Text_info").color = Buff.type == 2 ? Color.red: Color.green;

            _info.SetActive(true);
            _infoTime = Time.time;
        }
    }
}
