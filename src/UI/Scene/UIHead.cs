/*
 * Shared base for the scene head panels of the main role, a target or a boss. Awake caches the
 * labels, sliders and buff container and wires the portrait button to OnHeadBtnClicked. Assigning
 * TargetActor moves the buff event subscriptions to the new unit and redraws its portrait and
 * buffs. Update eases the HP and MP bars toward the unit's current values and refreshes the text
 * through OnChangeStatus. Subclasses supply the portrait through SetHeadPic and the click action
 * through OnHeadBtnClicked.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.UI.Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Scene
{
    public class UIHead<T> : Base.Widget<T> where T : UIHead<T>, new()
    {
        protected enum HeadType
        {
            MainRole,
            Target,
            Boss
        }

        protected Text _military;
        protected Text _name;

        Transform _buffContainer;
        Button _headBtn;
        Image _vip;
        Slider _hp;
        Slider _mp;
        Text _roleLevel;
        Text _hpPer;
        Text _mpPer;
        float _curTime;
        Unit _targetActor;
        /// <summary>
        /// Id of the unit the buff handlers are registered for. It is kept when TargetActor becomes
        /// null, so OnDestroy and the next assignment remove handlers using this id.
        /// </summary>
        ulong _id;
        protected HeadType _type;
        public Unit TargetActor
        {
            get { return _targetActor; }
            set
            {
                // Zero means no unit has been subscribed yet, so there is nothing to remove.
                if (_id != 0)
                {
                    EvtDispatcher.Remove(EventKey.OnFightBuffAddTrap, OnFightBuffAddTrap, _id);
                    EvtDispatcher.Remove(EventKey.OnFightBuffDelete, OnFightBuffDelete, _id);
                }

                _targetActor = value;
                // Assigning null only unsubscribes; the portrait and buff icons already shown stay
                // as they are.
                if (_targetActor != null)
                {
                    _id = _targetActor.Id;
                    EvtDispatcher.Register(EventKey.OnFightBuffAddTrap, OnFightBuffAddTrap, _id);
                    EvtDispatcher.Register(EventKey.OnFightBuffDelete, OnFightBuffDelete, _id);
                    SetHeadPic();
                    ShowBuff();
                }
            }
        }

        public override void Awake()
        {
            _military = Utils.FindComponent<Text>(transform, "head/bg_fight/Text_value");
            _name = Utils.FindComponent<Text>(transform, "head/Text_name");

            _headBtn = Utils.FindComponent<Button>(transform, "head/btn_head");
            _vip = Utils.FindComponent<Image>(transform, "head/VIP");
            _hp = Utils.FindComponent<Slider>(transform, "head/HpSlider/Slider");
            _mp = Utils.FindComponent<Slider>(transform, "head/MpSlider/Slider");
            _roleLevel = Utils.FindComponent<Text>(transform, "head/bg_Lv/Text_value");

            _hpPer = Utils.FindComponent<Text>(transform, "head/HpSlider/Text_percent");
            _mpPer = Utils.FindComponent<Text>(transform, "head/MpSlider/Text_percent");
            _buffContainer = transform.Find("head/buff/Container");
            _headBtn.onClick.AddListener(
                () =>
                {
                    OnHeadBtnClicked(TargetActor);
                });
            // Adds the widget to WidgetHotFixMgr's update list.
            WidgetHotFixMgr.Instance.AddToUpdate(this);
        }

        private void OnFightBuffAddTrap(object obj)
        {
            ShowBuff();
        }

        public override void Update()
        {
            // Frame time accumulates until it reaches 0.01 seconds. The next call then resets the
            // timer and updates the bars, so at high frame rates some frames skip the refresh.
            if (_curTime < 0.01f)
            {
                _curTime += Time.deltaTime;
            }
            else
            {
                _curTime = 0;
                if (TargetActor != null)
                {
                    int maxHP = TargetActor.Attr[AttrType.MaxHp];
                    int currentHP = TargetActor.Attr[AttrType.Hp];
                    int maxMP = TargetActor.Attr[AttrType.MpMax];
                    int currentMP = TargetActor.Attr[AttrType.Mp];
                   
                    // A falling value is animated: the bar drops by 0.05 per update while the gap
                    // exceeds 0.05. For example, going from 0.80 to 0.50 passes through 0.75, 0.70
                    // and so on, then snaps to 0.50 once the gap is 0.05 or less. A rising value
                    // snaps at once, because the difference is negative.
                    if (_hp.value - (float)currentHP / maxHP >0.05f )
                    {
                        _hp.value -= 0.05f;
                    }
                    else
                    {
                        _hp.value = (float)currentHP / maxHP;
                    }
                    if (_mp.value - (float)currentMP / maxMP > 0.05f)
                    {
                        _mp.value -= 0.05f;
                    }
                    else
                    {
                        _mp.value = (float)currentMP / maxMP;
                    }
                    OnChangeStatus();
                }
            }
        }

        protected void ShowBuff()
        {
            // Every BuffItem already in the container is closed before one item is created for
            // each buff BuffMgr holds for TargetActor, so the list is rebuilt from scratch and
            // TargetActor must not be null.
            for (int i = 0; i < _buffContainer.childCount; i++)
            {
                GameObject obj = _buffContainer.GetChild(i).gameObject;

                BuffItem it = WidgetHotFixMgr.Instance.GetHotFixComponent<BuffItem>(obj);
                if (it != null)
                {
                    it.Close();
                }
            }
            Dictionary<int, Buff> buffs = Singleton<BuffMgr>.Instance.GetBUffs(TargetActor.Id);
            foreach (var kv in buffs)
            {
                BuffItem item = CustomUI.Create<BuffItem>("");
                item.Init(kv.Key, kv.Value);
                Utils.SetParent(_buffContainer, item.transform);
            }
        }

        protected void OnFightBuffDelete(object obj)
        {
            // The payload is a buff id, and only the first item showing that id is closed.
            int buffid = (int)obj;
            for (int i = 0; i < _buffContainer.childCount; i++)
            {
                GameObject obj0 = _buffContainer.GetChild(i).gameObject;

                BuffItem it = WidgetHotFixMgr.Instance.GetHotFixComponent<BuffItem>(obj0);
                if (it != null && it.Buff.id == buffid)
                {
                    it.Close();
                    return;
                }
            }
        }

        /// <summary>
        /// Updates the item already showing this buff id or, if there is none, creates one from the
        /// Scene/BuffItem prefab. The buff is read from BuffMgr's dictionary by key, so a missing
        /// key throws.
        /// </summary>
        protected void OnAddBuff(object obj)
        {
            int val = (int)obj;
            Dictionary<int, Buff> buffs = Singleton<BuffMgr>.Instance.GetBUffs(TargetActor.Id);
            Buff buff = buffs[val];

            for (int i = 0; i < _buffContainer.childCount; i++)
            {
                GameObject obj0 = _buffContainer.GetChild(i).gameObject;
                BuffItem it = WidgetHotFixMgr.Instance.GetHotFixComponent<BuffItem>(obj0);
                if (it != null && it.Buff.id == val)
                {
                    it.Init(val, buff);
                    return;
                }
            }

            BuffItem item = CustomUI.Create<BuffItem>("Scene/BuffItem");
            item.Init(val, buff);
            Utils.SetParent(_buffContainer, item.transform);
        }

       

        protected void OnChangeStatus()
        {
            _roleLevel.text = TargetActor.CltUnit.RoleInfo.level.ToString();
            int maxHP = TargetActor.Attr[AttrType.MaxHp];
            int currentHP = TargetActor.Attr[AttrType.Hp];
            int maxMP = TargetActor.Attr[AttrType.MpMax];
            int currentMP = TargetActor.Attr[AttrType.Mp];

            // ShowNumber set to 1 selects absolute values; any other value, including an unset
            // preference that reads as 0, selects percentages.
            if (PlayerPrefs.GetInt("ShowNumber") == 1)
            {
                if (currentHP > 0)
                {
                    _hpPer.text = SetBigNumber(currentHP) + "/" + SetBigNumber(maxHP);
                }
                else
                {
                    // With HP at zero or below, the bar is forced empty and the text shows 0 over
                    // the maximum. MP does the same when either the current or the maximum MP is
                    // not positive.
                    _hp.value = 0f;
                    _hpPer.text = "0" + "/" + SetBigNumber(maxHP);
                }
                if (currentMP > 0 && maxMP > 0)
                {
                    _mpPer.text = SetBigNumber(currentMP) + "/" + SetBigNumber(maxMP);
                }
                else
                {
                    _mp.value = 0f;
                    _mpPer.text = "0" + "/" + SetBigNumber(maxMP);
                }
            }
            else
            {
                if (maxHP > 0)
                {
                    // The ratio is rounded to a whole percent: 750 of 1000 HP gives 0.75, shown as
                    // 75%. A maximum of zero or less shows 100%.
                    _hpPer.text = Math.Round(Convert.ToDecimal((float)currentHP / maxHP) * 100) + "%";
                }
                else
                {
                    _hpPer.text = "100%";
                }

                if (maxMP > 0)
                {
                    _mpPer.text = Math.Round(Convert.ToDecimal((float)currentMP / maxMP) * 100) + "%";
                }
                else
                {
                    _mpPer.text = "100%";
                }
            }
        }

        protected virtual void OnHeadBtnClicked(Unit target)
        {
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove(EventKey.OnFightBuffAddTrap, OnFightBuffAddTrap, _id);
            EvtDispatcher.Remove(EventKey.OnFightBuffDelete, OnFightBuffDelete, _id);
        }

        protected virtual void SetHeadPic()
        {
        }

        /// <summary>
        /// Values of one million or more are divided by 10000 and shown with one decimal plus the
        /// ui_unit_wan suffix, so 1234567 becomes 123.5 followed by that suffix. Smaller values
        /// print unchanged.
        /// </summary>
        private string SetBigNumber(int val)
        {
            if (val >= 1000000)
                return (val / 10000f).ToString("0.0") + Language.GetStr("ui_unit_wan");
            return val.ToString();
        }
    }
}
