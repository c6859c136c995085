/*
 * Pray version of the lottery award popup: it swaps in the pray title and once/five labels. Its
 * again button sends a new pray of the same lotto type, then closes itself.
 */
using UnityEngine.UI;

namespace Lannono.UI.Welfare
{
    internal class WelfarePrayAwardWidget : WelfareLottoAwardWidget
    {
        protected override void SetTitle()
        {
            Base.Utils.FindComponent<Text>(transform, "things/title").text = Helper.Language.GetStr("ui_pray_tip_title");
        }

        protected override string GetLuckyOnce()
        {
            return Helper.Language.GetStr("ui_phase_pray_prayOnce");
        }

        protected override string GetLuckyFive()
        {
            return Helper.Language.GetStr("ui_phase_pray_prayFive");
        }

        protected override void LuckyAgainClick()
        {
            // The lotto type is cast straight to an int and sent as the pray type, so the two
            // enums' values must line up.
            MainRole.OpenSuitActivity.PhaseActPrayReq((int)GetLottoType());
            DestroyMyself();
        }
    }
}
