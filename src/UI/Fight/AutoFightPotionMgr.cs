/*
 * Uses HP and MP potions for the main role during auto-fight when the HP or MP ratio falls below
 * the configured threshold. Run does the check and always returns false. Each potion type has its
 * own flag that blocks reuse until a timer set to the configured cooldown clears it, so the HP and
 * MP cooldowns run independently.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.Logic.Fight;

namespace Lannono.UI.Fight
{
    using Scene = Lannono.Logic.Fight.Scene;
    class AutoFightPotionMgr:IAutoFight
    {
        private bool _usedHp;
        private bool _usedMp;
        private int _potionCD = 1;

        public AutoFightPotionMgr()
        {
            _potionCD = MiscHash.GetUnit("auto_fight_potion_cd").value;
        }

        public void OnDestroy()
        {
        }

        public bool Run()
        {
            AutoUsePoiton();
            return false;
        }

        public void Start(bool start)
        {
            
        }

        public AutoFight.AutoFightState State()
        {
            return AutoFight.AutoFightState.AFS_None;
        }

        private void AutoUsePoiton()
        {
            var user = Singleton<Scene>.Instance.Unit(Helper.MainRole.Id);
            // A missing or dead unit gets no potion, so none is used at zero HP.
            if (user == null || user.Attr[AttrType.ATTR_HP] <= 0) return;
            // The cast to float keeps the ratio fractional; e.g. 300 of 1000 HP gives 0.3, which
            // triggers when UseHPValue is 0.5.
            if (!_usedHp && Helper.MainRole.AutoFight.UseHP && (user.Attr[AttrType.ATTR_HP]/(float)user.Attr[AttrType.ATTR_HP_MAX] < Helper.MainRole.AutoFight.UseHPValue))
            {
                // The flag takes the call's result, so a failed use leaves it false and the next
                // Run tries again.
                _usedHp = Helper.MainRole.AutoFight.UseHPPotion();
                if (_usedHp)
                {
                    Helper.TimerHeap.CreateTimer(_potionCD, (obj) => {
                        _usedHp = false;
                    });
                }
            }
            if (!_usedMp && Helper.MainRole.AutoFight.UseMP && (user.Attr[AttrType.ATTR_MP] / (float)user.Attr[AttrType.ATTR_MP_MAX] < Helper.MainRole.AutoFight.UseMPValue))
            {
                _usedMp = Helper.MainRole.AutoFight.UseMPPotion();
                if (_usedMp)
                {
                    Helper.TimerHeap.CreateTimer(_potionCD, (obj) => {
                        _usedMp = false;
                    });
                }
            }
        }
    }
}
