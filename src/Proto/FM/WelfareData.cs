using System.Collections.Generic;
using Lannono.Proto.Com;

namespace Lannono.Proto.FM
{
    /// <summary>
    /// An award of a welfare activity (id is the activity type); unit is its level, day or step.
    /// </summary>
    public class WelfareData
    {
        public int id;
        public int unit;
        public List<TypeParamVal> prizes = new List<TypeParamVal>();
        public bool is_bind;
    }

    /// <summary>
    /// A prize of a lottery (id); type 2 is a rare prize.
    /// </summary>
    public class LottoData
    {
        public int id;
        public int type;
        public TypeParamVal item = new TypeParamVal();
        public bool is_bind;
    }

    /// <summary>
    /// A growth fund gift at a level.
    /// </summary>
    public class DailyGrowthFundData
    {
        public int level;
        public int rate;
    }

    /// <summary>
    /// The state of the open-server phase activity.
    /// </summary>
    public class PhaseActMicData
    {
        public uint end_time;
        public int phase_state;
    }
}
