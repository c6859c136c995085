/*
 * Binds one entry of a current-map list to an existing GameObject. Init reads the entry's name
 * Text and Toggle and stores a target position whose height comes from the fight scene. It then
 * fills the label from the NPC, monster-refresher or trigger tables, depending on the type. When
 * the toggle turns on, the item passes itself to the callback given to Init, which can then read
 * TargetPos.
 */
using System;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.UI.Common;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Scene
{
    public class CurMapListItem
    {
        private Text _lbName;
        private Toggle _toggle;
        private Vector3 _pos;
        private int _dataId;
        private Action<CurMapListItem> _eventFindStart;

        public Vector3 TargetPos
        {
            get { return _pos; }
            set { _pos = value; }
        }

        public void Init(int data_id, int type, ToggleGroup group, Vector3 pos, Action<CurMapListItem> event_start,
            GameObject go)
        {
            _dataId = 0;
            _lbName = Utils.FindComponent<Text>(go.transform, "Text_name");
            _toggle = go.transform.GetComponent<Toggle>();
            _dataId = data_id;
            _eventFindStart = event_start;
            _pos = pos;
            bool rev = false;
            // Keeps the x and z of pos but replaces y with the height Scene.Height returns for
            // pos. The out flag is not used.
            _pos.y = Singleton<Logic.Fight.Scene>.Instance.Height(pos, out rev);
            _toggle.group = group;
            // Only a switch to on triggers OnClick, so turning off because another toggle in the
            // group was chosen does not fire the callback.
            _toggle.onValueChanged.AddListener(delegate(bool isOn){
                if (isOn)
                {
                    OnClick();
                }
            });
            // Types other than Npc, Monster and Transfer leave the label as the prefab set it.
            switch ((EMapRoleType)type)
            {
                case EMapRoleType.Npc:
                    LoadNpc();
                    break;
                case EMapRoleType.Monster:
                    LoadMonster();
                    break;
                case EMapRoleType.Transfer:
                    LoadTransferPoint();
                    break;
            }
        }

        private void LoadNpc()
        {
            if (_dataId <= 0)
            {
                return;
            }
   
            var npcData = NpcHash.GetUnit(_dataId);
            // NPC names go through the NPC's monster_id. The label is a space, the localized level
            // prefix, the level, a space and the localized name; for example, level 12 gives "
            // <prefix>12 <name>".
            var monsterData = MonsterHash.GetUnit(npcData.monster_id);
            _lbName.text = " " + Language.GetStr("ui_team_lv") + monsterData.level + " " + Language.GetStr(monsterData.name);
        }

        private void LoadMonster()
        {
            if (_dataId <= 0)
            {
                return;
            }

            var data = RefresherHash.GetUnit(_dataId);
            // Monster entries reach the monster data through the refresher row's refresh_id.
            var monsterData = MonsterHash.GetUnit(data.refresh_id);
            _lbName.text = " " + Language.GetStr("ui_team_lv") + monsterData.level + " " + Language.GetStr(monsterData.name);
        }

        /// <summary>
        /// 跳转点名字
        /// </summary>
        private void LoadTransferPoint()
        {
            if (_dataId <= 0)
            {
                return;
            }

            var data = TriggerHash.GetUnit(_dataId);
            _lbName.text = Language.GetStr(data.name);
        }

        private void OnClick()
        {
            // Checks isOn again and skips a null callback.
            if (_toggle.isOn && _eventFindStart != null)
            {
                _eventFindStart(this);
            }
        }
    }
}
