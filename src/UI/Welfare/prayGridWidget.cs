/*
 * Lottery grid cell that marks an entry rare when its PhasePray config row has type 2.
 */
using Lannono.DataMgr;
using Lannono.Proto.FM;
using Lannono.View.Base;

namespace Lannono.UI.Welfare
{
    class prayGridWidget : LuckyGridWidget
    {

        protected override bool IsRare(LottoData lottoData)
        {
            return DataMgr.Wrapper.PhasePray.GetUnit(lottoData.id, true).type == 2;
        }
    }
}
