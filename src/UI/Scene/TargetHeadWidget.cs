/*
 * Head panel for the currently selected target, built on UIHead. Start positions and hides the
 * panel, clears the target and subscribes to target select, cancel and unit removal events. A
 * select event sets TargetActor and then fills the name, status and buffs. Cancelling the target,
 * or removing that same unit, clears TargetActor and hides the panel again. Clicking the portrait
 * opens TargetHeadMenuList for player characters.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Proto.Com;
using Lannono.Proto;

namespace Lannono.UI.Scene
{
    public class TargetHeadWidget : UIHead<TargetHeadWidget>
    {
        Vector3 position = new Vector3(440, 0, 0);
        Transform _buffContainer;
        Transform _head;
        Image _headImage;
        Vector3 _modelPos;

        public override void Awake()
        {
            base.Awake();

            // The portrait Image is added to roleIcon at runtime, and SetHeadPic writes its
            // sprite.
            _headImage = transform.Find("head/btn_head/roleIcon").gameObject.AddComponent<Image>();
        }

       

        public override void Start()
        {
            _modelPos = ModelToRawImage.DefaultPos + Vector3.one * 100 * (int)_type;
            _type = HeadType.Target;
            base.Start();
            _buffContainer = transform.Find("head/buff/Container");
            _head = Utils.FindComponent<Transform>(transform, "head");
            (_head as RectTransform).anchoredPosition = position;
            _head.gameObject.SetActive(false);
            // Assigning through the setter drops any buff subscriptions, and the panel stays
            // without a target until a select event arrives.
            TargetActor = null;
            EvtDispatcher.Register(EventKey.OnTargetCancel, CancelTarget);
            EvtDispatcher.Register(EventKey.OnTargetSelect, SelectTarget);
            EvtDispatcher.Register(EventKey.OnFightUnitRemove, OnFightUnitRemove);
        }

        private void OnFightUnitRemove(object obj)
        {
            if (TargetActor == null)
            {
                return;
            }

            // The payload is the removed unit's id as a ulong; only removal of the current target
            // clears the panel.
            ulong id = (ulong)obj;

            if (id == TargetActor.Id)
            {
                CancelTarget(id);
            }
        }

        private void CancelTarget(object obj)
        {
            TargetActor = null;
            _head.gameObject.SetActive(false);
        }

        private void SelectTarget(object obj)
        {

            Unit select = obj as Unit;

            TargetActor = select;

            _head.gameObject.SetActive(true);
            // Hides the parent of the military power label, so that row is not shown for targets.
            _military.transform.parent.gameObject.SetActive(false);

            string str = select.Name();
            if (Helper.MainRole.Playing.InPlaying)
            {
                PlayingData playinData = Helper.MainRole.Playing.GetPlayingData();
                if (playinData != null)
                {
                    // In OpenCompete, BattleField and AtrialTrain instances, any non-monster
                    // target shows the shared localized name ui_role_name_IceLand instead of its
                    // own name, while monsters keep theirs.
                    if ((!(select is Monster)) && (playinData.category == (int)PlayingType.OpenCompete ||
                         playinData.category == (int)PlayingType.BattleField ||
                         playinData.category == (int)PlayingType.AtrialTrain))
                    {
                        str = Language.GetStr("ui_role_name_IceLand");
                    }
                }
            }

            _name.text = str;
            // TargetActor is already set at this point, so OnChangeStatus and ShowBuff read the
            // newly selected unit.
            OnChangeStatus();
            ShowBuff();
        }

        protected override void OnHeadBtnClicked(Unit target)
        {
            // The menu opens only for units that have a client unit, a nonzero class and IsChar
            // true; a click on an empty head or on any other unit does nothing.
            if (target != null
                && target.CltUnit != null
                && target.CltUnit.RoleInfo.classes != 0
                && target.CltUnit.IsChar())
            {
                MenuListWidget<TargetHeadMenuList>.CreateMenuList<TargetHeadMenuList>().SetMenu(target.Id);
            }
        }

        /// <summary>
        /// Empty overrides with no base call, so no base enable or disable handling runs for this
        /// panel.
        /// </summary>
        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove(EventKey.OnTargetCancel, CancelTarget);
            EvtDispatcher.Remove(EventKey.OnTargetSelect, SelectTarget);
            EvtDispatcher.Remove(EventKey.OnFightUnitRemove, OnFightUnitRemove);
        }

        protected override void SetHeadPic()
        {
            if (TargetActor != null)
            {
                // For non-monster roles, the portrait path is built as "Scene/Head/" plus the
                // career's race enum name, an underscore and the role's gender enum name.
                if (!(TargetActor is Monster) && TargetActor is Role)
                {
                    RoleInfo RI = TargetActor.CltUnit.RoleInfo;
                    ClassesData CD = DataMgr.Wrapper.Career.GetUnit(RI.classes, false);
                    _headImage.sprite = ResourceMgr.LoadSprite("Scene/Head/" + (RoleRace)CD.race + "_" + (RoleGender)RI.gender);
                    return;
                }
                if (TargetActor is Monster)
                {
                    // A monster whose MonsterHash rank equals MonsterRank.Boss gets the boss
                    // portrait; any other monster gets the common monster portrait.
                    if (DataMgr.Wrapper.MonsterHash.GetUnit((TargetActor as Monster).DataId).rank == (int)MonsterRank.Boss)
                    {
                        _headImage.sprite = ResourceMgr.LoadSprite("Scene/Head/boss");
                    }
                    else
                    {
                        _headImage.sprite = ResourceMgr.LoadSprite("Scene/Head/monster");
                    }
                    return;
                }
                if (TargetActor is Npc)
                {
                    _headImage.sprite = ResourceMgr.LoadSprite("Scene/Head/npc");
                    return;
                }
            }
        }
    }
}
