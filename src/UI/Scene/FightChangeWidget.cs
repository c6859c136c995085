/*
 * Shows a brief fight-power change popup. On each ChangeFightPower event it computes the
 * difference from the stored fight power, shows an up or down effect, and spells the amount with a
 * sign sprite plus one digit sprite per digit. Awake finds the nodes and collects the Image
 * components under the number node, and Start instantiates both effects. A timer hides everything
 * again after each change, and a new change replaces the pending timer.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Logic.Target;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Scene
{
    public class FightChangeWidget : Widget<FightChangeWidget>
    {
        private Transform _effect;
        private Transform _number;
        private GameObject _upE;
        private GameObject _downE;
        private List<Image> _nums;
        private bool isUp;

        Timer _timer;

        public override void Awake()
        {
            _effect = transform.Find("pos/effect");
            _number = transform.Find("pos/number");
            _number.gameObject.SetActive(false);
            EvtDispatcher.Register((int)Logic.EvtType.ChangeFightPower,OnFightPowerChange);
            _nums = new List<Image>();
            // _nums[0] holds the sign and the following entries hold the digits, in the order the
            // helper returns them.
            Utils.GetComponentsInChildren(_number, _nums);
        }

        public override void Start()
        {
            base.Start();
            _upE = SetEffect("Prefabs/FX/UI/Uitx_zdlbh_10019");
            _upE.gameObject.SetActive(false);
            _downE = SetEffect("Prefabs/FX/UI/Uitx_zdlbh_10019_1");
            _downE.gameObject.SetActive(false);
        }

        void OnFightPowerChange(object obj)
        {
            Close();
            // The difference between the dispatched value and the stored fight_power. For example,
            // 1500 against 1200 gives 300, shown as "+", "3", "0", "0".
            var change = (int)obj - (int)MainRole.RoleAttr.fight_power;
            // Changes of more than six digits are ignored, so SetNumber needs at most seven
            // images. A change of zero takes the down branch.
            if (change > 999999 || change < -999999) return;
            isUp = (change > 0 ? true : false);
            if (isUp)
            {
                _upE.SetActive(true);               
            }
            else
            {
                _downE.SetActive(true);                
            }
            _number.gameObject.SetActive(true);
            SetNumber(change);
            // Flags any pending timer with DeleteTag and drops the reference, so only the newest
            // change's timer is held.
            if (_timer != null)
            {
                _timer.DeleteTag = true;
                _timer = null;
            }
               
            // Schedules DaleyClose through the timer heap with 1300.
            _timer = Helper.TimerHeap.CreateTimer(1300,DaleyClose);
        }


        void DaleyClose(object obj)
        {          
            Close();
            _timer = null;
        }

        GameObject SetEffect(string path)
        {
            var effect = ResourceMgr.Instantiate(path);
            effect.transform.SetParent(_effect);
            effect.transform.localPosition = Vector3.zero;
            var trans = new List<Transform>();
            Utils.GetComponentsInChildren<Transform>(effect.transform, trans);
            foreach (var tf in trans)
            {
                // Moves every collected Transform to UILayer.
                tf.gameObject.layer = LayerName.UILayer;
            }
            effect.SetActive(false);
            return effect;
        }

        void SetNumber(int number)
        {
            for(int i=0;i<_nums.Count;i++)
            {
                _nums[i].gameObject.SetActive(false);
            }
            var numStr = number.ToString();
            // ToString puts "-" in front of negatives. That character is stripped here, and the
            // sign is shown by the sprite in _nums[0] instead.
            if (numStr.StartsWith("-") || numStr.StartsWith("+"))
            {
                numStr = numStr.Remove(0, 1);
            }
            _nums[0].sprite = isUp ? ResourceMgr.LoadSprite("Scene/Fight/+") : ResourceMgr.LoadSprite("Scene/Fight/-");
            _nums[0].gameObject.SetActive(true);
            for(int i=0;i<numStr.Length;i++)
            {
                _nums[i + 1].gameObject.SetActive(true);
                _nums[i + 1].sprite = ResourceMgr.LoadSprite(string.Format("Scene/Fight/{0}", numStr[i]));
            }
        }

        void Close()
        {
            // Does nothing until Start has created both effects.
            if(_upE != null && _downE != null && _number != null)
            {
                _upE.SetActive(false);
                _downE.SetActive(false);
                _number.gameObject.SetActive(false);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)Logic.EvtType.ChangeFightPower, OnFightPowerChange);
        }

    }
}
