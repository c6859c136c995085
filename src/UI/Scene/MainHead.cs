/*
 * Specialises the shared UIHead for the main role's portrait: it binds to the main role's scene
 * unit, shows its fight power in place of the name, and picks the portrait sprite from the role's
 * race and gender. Awake also creates a FightChangeWidget on the top canvas, which OnDestroy
 * destroys. Start registers a buff event and a level-up channel handler that OnDestroy removes.
 * GetRegisterMsg passes the battle-power and level-up message categories to the base class.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.UI;
using Lannono.UI.Base;
using Lannono.Proto.FM;
using Lannono.Proto.CS;
using Herm;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Scene
{
    public class MainHead : UIHead<MainHead>
    {
        private Vector3 position = new Vector3(-667,375,0);

        private bool _equipChanged = false;

        private Image _headImage;

        private FightChangeWidget _fightEffect;

        public override void Awake()
        {
            base.Awake();
            // The Image is added at runtime onto the icon node; SetHeadPic fills its sprite.
            _headImage = transform.Find("head/btn_head/icon").gameObject.AddComponent<Image>();
            _fightEffect = Widget<FightChangeWidget>.Create();
            _fightEffect.SinkWidget(false);
            // Parented to the top canvas rather than under the head, so it is tied to this head
            // only through the destroy call in OnDestroy.
            Utils.SetParent(UIRoot.GetCanvas(CanvasLevel.Top), _fightEffect.transform);
        }

        public override void Start()
        {
            _type = HeadType.MainRole;
            base.Start();
            TargetActor = Lannono.Base.Singleton<Lannono.Logic.Fight.Scene>.Instance.Unit(MainRole.Id);

#region EVT
            // Removed in OnDestroy with the same three arguments, including MainRole.Id.
            EvtDispatcher.Register((int)LogicSceneEvt.EVT_ADDBUFF, OnAddBuff, MainRole.Id);
#endregion

#region MSG
            Channel.Register((int)MessageCategory.MC_LEVEL_UP, OnLevelUp);
#endregion
            ShowHeadTitle();
        }


        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            // MC_LEVEL_UP is also registered on Channel directly in Start.
            registerCmds.AddRange(new List<int>(){(int)MessageCategory.MC_BATTLE_POWER_CHANGE,(int)MessageCategory.MC_LEVEL_UP});
        }

        protected override void OnRefresh()
        {
            ShowHeadTitle();
        }

        private void OnModelChange(object obj)
        {
            if (IsActive)
            {
                _equipChanged = true;
            }
        }

        private void OnLevelUp(MsgBody mb, int extId)
        {
            OnChangeStatus();
        }

        protected override void OnHeadBtnClicked(Unit target)
        {
           
        }

        /// <summary>
        /// Needs both text fields from the base; the name is hidden and the military text shows
        /// current fight power, e.g. 12345 as "12345".
        /// </summary>
        private void ShowHeadTitle()
        {
            if (_name != null && _military != null)
            {
                _name.gameObject.SetActive(false);
                _military.text = MainRole.RoleAttr.fight_power.ToString();
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            Channel.Remove((int)MessageCategory.MC_LEVEL_UP, OnLevelUp);
            EvtDispatcher.Remove((int) LogicSceneEvt.EVT_ADDBUFF, OnAddBuff, MainRole.Id);
            if (_fightEffect != null)
            {
                Destroy(_fightEffect.gameObject);
                _fightEffect = null;
            }
        }

        public override void OnEnable()
        {
            ShowHeadTitle();
        }

        protected override void SetHeadPic()
        {
            var c = Career.GetUnit(MainRole.RoleInfo.classes, false);
            if (c != null)
            {
                // Path is built from enum names, "Scene/Head/" plus race name, "_", and gender
                // name; nothing is loaded when Career has no unit for the class.
                _headImage.sprite = ResourceMgr.LoadSprite("Scene/Head/" + (RoleRace)c.race + "_" +(RoleGender)MainRole.RoleInfo.gender);
            }
        }

        
    }
}
