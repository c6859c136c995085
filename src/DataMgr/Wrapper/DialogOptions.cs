using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The buttons of each dialog; dialog 0 holds the default buttons.
    /// </summary>
    public static class DialogOptions
    {
        private static DataMultiHash<DialogOptionsData> _hash = new DataMultiHash<DialogOptionsData>("DialogOptions");

        internal static void Load()
        {
            _hash = new DataMultiHash<DialogOptionsData>("DialogOptions");
            foreach (var unit in WrapperMgr.Read<DialogOptionsData>("DialogOptions"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// Every row under the id, or an empty list.
        /// </summary>
        public static List<DialogOptionsData> GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
