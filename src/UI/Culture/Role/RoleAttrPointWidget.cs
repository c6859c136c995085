/*
 * Lets the main role spend unallocated attribute points across strength, magic, spirit and
 * agility, by hand through four up-down controls or by a class-based auto split, and sends the
 * chosen amounts to the server after a confirmation box. Awake builds the four controls and routes
 * each one's change callback to OnValueChanged, which recomputes the shared remaining pool and
 * every control's cap. ResetUpDown zeroes the controls against the role's current point total. It
 * runs on Awake, on enable and whenever the AttrPoint event arrives, so a server reply after
 * submitting clears the pending amounts.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Role
{
    public class RoleAttrPointWidget : Widget<RoleAttrPointWidget>
    {
        Text _points;
        Text _hint;

        Button _usePoints;
        Button _autoPoints;
        Transform _rootStrength;
        Transform _rootMagic;
        Transform _rootSpirit;
        Transform _rootAgility;
        // up - down
        BaseNumUpDownWidget udStrength;
        BaseNumUpDownWidget udMagic;
        BaseNumUpDownWidget udSpirit;
        BaseNumUpDownWidget udAgility;
        public override void Awake()
        {
            _rootStrength   = transform.Find("duanluo_2/Strength/UpDownPos");
            _rootMagic      = transform.Find("duanluo_2/Magic/UpDownPos");
            _rootSpirit     = transform.Find("duanluo_2/Spirit/UpDownPos");
            _rootAgility    = transform.Find("duanluo_2/Agility/UpDownPos");

            _points         = Lannono.UI.Base.Utils.FindComponent<Text>(transform, "duanluo_1/Points/txtValue");
            _usePoints      = Lannono.UI.Base.Utils.FindComponent<Button>(transform, "btnAddPoint");
            _autoPoints     = Lannono.UI.Base.Utils.FindComponent<Button>(transform, "btnAutoPoint");
            _hint           = Lannono.UI.Base.Utils.FindComponent<Text>(transform, "txtHint");

            // Registered here and removed in OnDestroy, so the handler lives exactly as long as
            // the widget.
            EvtDispatcher.Register((int)Logic.EvtType.AttrPoint, OnAllocPointsRes);

            _usePoints.onClick.AddListener(OnAskSubmitPoints);
            _autoPoints.onClick.AddListener(OnClickAutoPoints);

            // The hint fills the localized per-level text with the points granted per level, read
            // from the misc table's levelupAttrPoint row.
            _hint.text = string.Format(DataMgr.Wrapper.Language.GetStr("ui_attPoint_perlevel"),DataMgr.Wrapper.MiscHash.GetUnit("levelupAttrPoint").value);

            
            // All four controls come from one prefab path. Each is parented under its attribute's
            // UpDownPos anchor, and all report to the same OnValueChanged handler.
            string bgPath = "Common/AttrPointUpDownWidget";

            udStrength = Widget<BaseNumUpDownWidget>.Create(bgPath);
            udStrength.OnValueChanged = OnValueChanged;
            Lannono.UI.Base.Utils.SetParent(_rootStrength, udStrength.transform);

            udMagic = Widget<BaseNumUpDownWidget>.Create(bgPath);
            udMagic.OnValueChanged = OnValueChanged;
            Lannono.UI.Base.Utils.SetParent(_rootMagic, udMagic.transform);

            udSpirit = Widget<BaseNumUpDownWidget>.Create(bgPath);
            udSpirit.OnValueChanged = OnValueChanged;
            Lannono.UI.Base.Utils.SetParent(_rootSpirit, udSpirit.transform);

            udAgility = Widget<BaseNumUpDownWidget>.Create(bgPath);
            udAgility.OnValueChanged = OnValueChanged;
            Lannono.UI.Base.Utils.SetParent(_rootAgility, udAgility.transform);

            // Runs only after all four controls exist. ResetUpDown still returns early if there is
            // no main role yet.
            ResetUpDown();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)Logic.EvtType.AttrPoint, OnAllocPointsRes);
        }

        void OnAllocPointsRes(object param)
        {
            ResetUpDown();
        }

        private int GetMaxPoints()
        {
            // With no main role or role info this returns 0, which makes OnValueChanged report
            // nothing left and stops the auto split.
            if (Helper.MainRole == null || Helper.MainRole.RoleInfo == null) return 0;

            return Helper.MainRole.RoleInfo.attr_point;
        }

        // BaseNumUpDownWidget回调
        private void OnValueChanged(int value)
        {
            if (udStrength == null || udMagic == null || udSpirit == null || udAgility == null)
                return;

            // Each control's cap is its own current value plus whatever is still unspent, so
            // raising one lowers how far the others can go. Example: 10 points with strength at 3
            // and magic at 2 leaves 5, giving caps of 8, 7, 5 and 5, and the label shows 5.
            int left = GetMaxPoints() - udStrength.NowNum - udMagic.NowNum - udSpirit.NowNum - udAgility.NowNum;
            udStrength.MaxNum = left + udStrength.NowNum;
            udMagic.MaxNum = left + udMagic.NowNum;
            udSpirit.MaxNum = left + udSpirit.NowNum;
            udAgility.MaxNum = left + udAgility.NowNum;

            _points.text = left.ToString();
        }

        // 一键分配
        private void OnClickAutoPoints()
        {
            int nMax = GetMaxPoints();

            // Zero or negative points stop here with a prompt, before the class table is read.
            if (nMax <= 0)
            {
                PromptBoxMgr.Open(DataMgr.Wrapper.Language.GetStr("可分配属性点不足!"), 1);
                return;
            }
            // 分配方式 = 万分比率 * max

            ClassesPointData hash = DataMgr.Wrapper.ClassesPointHash.GetUnit(Helper.MainRole.RoleInfo.classes);

            // Rates are in ten-thousandths of the pool, and integer division truncates, so agility
            // takes the remainder and the four shares add up to nMax. Example: 7 points at 2500
            // each gives strength, magic and spirit 1 apiece and agility 4.
            int nStr = nMax * hash.strength_rate / 10000;
            int nMag = nMax * hash.magic_rate / 10000;
            int nSpi = nMax * hash.spirit_rate / 10000;
            int nAgi = nMax - nStr - nMag - nSpi;

            // For each control, cap and value are both set to that attribute's share, with the
            // floor at 0, so each control starts at its own maximum.
            udStrength.MaxNum = nStr;
            udStrength.MinNum = 0;
            udStrength.NowNum = nStr;

            udMagic.MaxNum = nMag;
            udMagic.MinNum = 0;
            udMagic.NowNum = nMag;

            udSpirit.MaxNum = nSpi;
            udSpirit.MinNum = 0;
            udSpirit.NowNum = nSpi;

            udAgility.MaxNum = nAgi;
            udAgility.MinNum = 0;
            udAgility.NowNum = nAgi;
        }

        // 提交
        private void OnAskSubmitPoints()
        {
            // The four amounts are copied into locals now, so the confirmation callback sends what
            // was shown at click time. A missing control counts as 0.
            int tmpStrength = udStrength != null ? udStrength.NowNum : 0;
            int tmpMagic = udMagic != null ? udMagic.NowNum : 0;
            int tmpSpirit = udSpirit != null ? udSpirit.NowNum : 0;
            int tmpAgility = udAgility != null ? udAgility.NowNum : 0;

            // Nothing is sent if no point was placed. The player gets a prompt instead.
            if (tmpStrength + tmpMagic + tmpSpirit + tmpAgility  > 0)
			{
				MessageBox.Open(DataMgr.Wrapper.Language.GetStr("ui_attpoint_ask"), delegate(bool accept)
				{
					if (accept)
					{
						RoleAttrPointAddReq roleAttrPointAddReq = new RoleAttrPointAddReq();
						roleAttrPointAddReq.strength = tmpStrength;
						roleAttrPointAddReq.agility = tmpAgility;
						roleAttrPointAddReq.spirit = tmpSpirit;
						roleAttrPointAddReq.magic = tmpMagic;
						// Only the request goes out here. The controls are reset later, when the
						// AttrPoint event fires and OnAllocPointsRes calls ResetUpDown.
						Channel.Send(MsgNo.RoleAttrPointAddReq, roleAttrPointAddReq);
					}
				}, "确认");
            }
            else
            {
                PromptBoxMgr.Open(DataMgr.Wrapper.Language.GetStr("ui_attpoint_notalloc"), 1);
            }
        }

        private void OnEnable()
        {
            ResetUpDown();
        }

        void ResetUpDown()
        {
            if (Helper.MainRole == null || Helper.MainRole.RoleInfo == null)
                return;

            if (udStrength == null || udMagic == null || udSpirit == null || udAgility == null)
                return;

            // Every control starts at 0 with the whole unspent pool as its cap. BaseNum takes the
            // role's current value of that attribute.
            udStrength.MaxNum = Helper.MainRole.RoleInfo.attr_point;
            udStrength.MinNum = 0;
            udStrength.NowNum = 0;
            udStrength.BaseNum = Helper.MainRole.RoleAttr.strength;

            udMagic.MaxNum = Helper.MainRole.RoleInfo.attr_point;
            udMagic.MinNum = 0;
            udMagic.NowNum = 0;
            udMagic.BaseNum = Helper.MainRole.RoleAttr.magic;

            udSpirit.MaxNum = Helper.MainRole.RoleInfo.attr_point;
            udSpirit.MinNum = 0;
            udSpirit.NowNum = 0;
            udSpirit.BaseNum = Helper.MainRole.RoleAttr.spirit;

            udAgility.MaxNum = Helper.MainRole.RoleInfo.attr_point;
            udAgility.MinNum = 0;
            udAgility.NowNum = 0;
            udAgility.BaseNum = Helper.MainRole.RoleAttr.agility;
        }
    }
}
