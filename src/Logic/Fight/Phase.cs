/*
 * Holds only a phase id; Data looks the PhaseHash row up again on each call.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;

namespace Lannono.Logic.Fight
{
    public class Phase
    {
        public int Id { get; private set; }


        public Phase(int id)
        {
            Id = id;
        }

        public PhaseData Data()
        {
            return PhaseHash.GetUnit(Id);
        }
    }
}
