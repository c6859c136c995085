using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.Proto.Com;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Suit tiers by suit and piece count.
    /// </summary>
    public static class SuitHash
    {
        private static DataHash<EquipSuitData> _hash = new DataHash<EquipSuitData>("SuitHash");

        internal static void Load()
        {
            _hash = new DataHash<EquipSuitData>("SuitHash");
            foreach (var unit in WrapperMgr.Read<EquipSuitData>("SuitHash"))
            {
                _hash.Add(DataHash<EquipSuitData>.Key(unit.id, unit.count), unit);
            }
        }

        public static EquipSuitData GetUnit(int id, int count, bool notice = true)
        {
            return _hash.GetUnit(id, count, notice);
        }

        /// <summary>
        /// The tiers of a suit, fewest pieces first; data_id is the piece count of the tier.
        /// </summary>
        public static List<DataIdCount> GetSuitCount(int suitId)
        {
            var tiers = _hash.GetUnits().FindAll(e => e.id == suitId);
            tiers.Sort((a, b) => a.count.CompareTo(b.count));
            return tiers.ConvertAll(e => new DataIdCount { data_id = e.count });
        }

        /// <summary>
        /// How many different pieces of the suit are among the equipment data ids.
        /// </summary>
        public static int GetEffectCount(int suitId, List<int> equipIds)
        {
            var pieces = new HashSet<int>();
            foreach (var id in equipIds)
            {
                var equip = EquipHash.GetUnit(id, false);
                if (equip != null && equip.suit_id == suitId)
                {
                    pieces.Add(id);
                }
            }
            return pieces.Count;
        }

        /// <summary>
        /// Adds the attributes that the tier gives to attrs.
        /// </summary>
        public static void GetEquipSuitAttrs(EquipSuitData suitData, List<EquipAttr> attrs)
        {
            foreach (var attr in suitData.attrs)
            {
                attrs.Add(new EquipAttr { type = attr.type, val = attr.val });
            }
        }
    }
}
