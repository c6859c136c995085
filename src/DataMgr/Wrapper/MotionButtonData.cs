/*
 * Loads the MotionData rows stored under "MotionButtonData" and keys each one by id. It serves
 * either one row by id or the whole loaded set, and both are empty of rows until Load runs.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The chat motions by id.
    /// </summary>
    public static class MotionButtonData
    {
        private static DataHash<MotionData> _hash = new DataHash<MotionData>("MotionButtonData");

        internal static void Load()
        {
            // A new hash per Load, so a reload replaces the motions rather than appending to them.
            _hash = new DataHash<MotionData>("MotionButtonData");
            foreach (var unit in WrapperMgr.Read<MotionData>("MotionButtonData"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static MotionData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        /// <summary>
        /// Gives every loaded motion, unfiltered, in the order DataHash.GetUnits yields.
        /// </summary>
        public static List<MotionData> GetUnits()
        {
            return _hash.GetUnits();
        }
    }
}
