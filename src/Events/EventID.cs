/*
 * Maps the fight, scene, login and bag event names onto the numeric ids of the shared EvtType
 * events. Code using a name here meets code using another name for the same value. The constants
 * are C# const, so callers have the values compiled in, and changing a value needs those callers
 * recompiled.
 */
using EvtType = Lannono.Logic.EvtType;

namespace Lannono.Base
{
    /// <summary>
    /// Event ids used by fight, scene, login and bag code. Each id is the EvtType id of the event
    /// it meets under another name; ids nobody else raises or hears take own values from 20000.
    /// </summary>
    public static class EventID
    {
        /// <summary>
        /// Own values run from 20000 upward: 20000 to 20002 here, 20100 to 20104 in Refine, and
        /// 20200 and 20201 in EquipBar and UI. Other event classes use 20700, 20900, 21900, 22900,
        /// 23700 and 24100, so a new own value must avoid all of these.
        /// </summary>
        public const int UpdateMainRoleSuccess = 20000;
        public const int RefreshAvatar = (int)EvtType.EquipRefreshAvatar;
        public const int Sceneechangeover = (int)EvtType.SceneTransitioning;
        public const int Loginrelogin = (int)EvtType.LoginReLogin;
        public const int Useskilltrap = (int)EvtType.FightUseSkill;
        /// <summary>
        /// FightBuffDel and DeleteBuff share one value, and so do AddFightBuff and AddBuff. A
        /// listener on either name of a pair hears both.
        /// </summary>
        public const int FightBuffDel = (int)EvtType.FightBuffDelete;
        public const int AddFightBuff = (int)EvtType.FightBuffAdd;
        public const int Unitunselected = (int)EvtType.FightTargetCancel;
        public const int Unitselected = (int)EvtType.FightTargetSelect;
        public const int Destroyentity = (int)EvtType.FightUnitRemove;
        public const int Toscene = (int)EvtType.SceneTransition;
        public const int Createentity = (int)EvtType.FightUnitCreate;
        public const int FightUnitKilled = (int)EvtType.FightRoleKill;
        public const int AreatTransitionProgress = (int)EvtType.SceneAdditiveProgress;
        public const int ScenechangeCompleted = (int)EvtType.SceneAdditiveLoadOver;
        public const int FlashComboSkill = (int)EvtType.FightComboSkillNeedSP;
        /// <summary>
        /// ErrorShowtip and ErrorMsg both equal EvtType.Error, the same value as
        /// EventCmd.MAN_TEAM_APPLY_FAIL, so a failed team apply also reaches their listeners.
        /// </summary>
        public const int ErrorShowtip = (int)EvtType.Error;
        public const int MainRoleComboActive = (int)EvtType.FightUseComboSkill;
        public const int OnShowDirUI = (int)EvtType.LoginServerGetRes;
        public const int ErrorMsg = (int)EvtType.Error;
        public const int TcpClientState = (int)EvtType.TcpClientError;
        public const int LogNewRoleInfo = 20001;
        public const int OnPlayerOffLine = (int)EvtType.LoginReconnectSuccess;
        /// <summary>
        /// OnAutoFightBlue reuses EvtType.ErrorTips, the same id as EventEnum.ErrCode, so its
        /// raises reach the error tip listeners.
        /// </summary>
        public const int OnAutoFightBlue = (int)EvtType.ErrorTips;
        public const int MoneyGet = (int)EvtType.AddMoney;
        public const int RoleExpGet = (int)EvtType.AddExp;
        public const int ChangeComposeType = (int)EvtType.ChangeComposeType;
        public const int ChangeTabIdx = (int)EvtType.ChangeWarehouseIdx;
        public const int ChangeExBagIdx = (int)EvtType.ChangeBagIdx;
        public const int UnitMove = (int)EvtType.FightMove;
        public const int UnitJump = (int)EvtType.RoleJump;
        public const int RoleMotion = (int)EvtType.RoleMotion;
        public const int UnitAttackBegin = (int)EvtType.FightAttack;
        public const int UnitAutoMove = (int)EvtType.AutoMove;
        public const int UnitHurted = (int)EvtType.FightHurt;
        /// <summary>
        /// UnitTargetSelected repeats Unitselected, and UnitTargetCancel repeats Unitunselected.
        /// Both pairs also match EventKey's target ids.
        /// </summary>
        public const int UnitTargetSelected = (int)EvtType.FightTargetSelect;
        public const int UnitTargetCancel = (int)EvtType.FightTargetCancel;
        public const int SetBattleState = (int)EvtType.SetBattleState;
        public const int AddBuff = (int)EvtType.FightBuffAdd;
        public const int DeleteBuff = (int)EvtType.FightBuffDelete;
        public const int UnitDead = (int)EvtType.FightDie;
        public const int UnitRevived = (int)EvtType.FightRevive;
        public const int UnitFightGroupColorChange = (int)EvtType.FightGroupColorChange;
        public const int RoleGotoLock = 20002;

        /// <summary>
        /// Only the first two Refine ids map to EvtType events; the TIP ids take own values from
        /// 20100.
        /// </summary>
        public static class Refine
        {
            public const int UPDATE_RES_REFINE = (int)EvtType.RefineTabRefresh;
            public const int UPDATE_REFINE_EFFECT = (int)EvtType.RefineDelete;
            public const int TIP_SMITING_SUCCESS = 20100;
            public const int TIP_SMITING_FAIL = 20101;
            public const int TIP_STRENGTHEN_SUCCESS = 20102;
            public const int TIP_STRENGTHEN_FAIL = 20103;
            public const int TIP_REFINE = 20104;
        }

        public static class Item
        {
            public const int ITEM_ADD = (int)EvtType.AddItem;
            public const int ITEM_CHANGE = (int)EvtType.BagItemCountChange;
            public const int ITEM_DELETE = (int)EvtType.BagItemDelete;
        }

        /// <summary>
        /// BACK_PACK_ADD is EvtType.BagItemAdd, which differs from Item.ITEM_ADD (EvtType.AddItem),
        /// so the two are separate events.
        /// </summary>
        public static class EquipBar
        {
            public const int BACK_PACK_ADD = (int)EvtType.BagItemAdd;
            public const int MODULE_RED = 20200;
        }

        public static class Role
        {
            public const int ROLE_LEVEL_CHANGED = (int)EvtType.LvUp;
            public const int ATTR_POINT_CHANGED = (int)EvtType.AttrPoint;
        }

        public static class Target
        {
            public const int FightPowerChange = (int)EvtType.ChangeFightPower;
        }

        public static class UI
        {
            public const int AUTO_FIGHT_HIDE = 20201;
        }

        public static class BattleGroup
        {
            /// <summary>
            /// BATTLE_GROUP_INIT has the same value as UnitFightGroupColorChange, so a group color
            /// change also reaches the group init listeners.
            /// </summary>
            public const int BATTLE_GROUP_INIT = (int)EvtType.FightGroupColorChange;
        }
    }
}
