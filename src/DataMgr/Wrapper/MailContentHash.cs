/*
 * Loads the MailContentHash rows into a DataHash keyed by sender id, and GetUnit returns the row
 * for one sender, passing notice on.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The senders of system mails, by sender id.
    /// </summary>
    public static class MailContentHash
    {
        private static DataHash<MailContentData> _hash = new DataHash<MailContentData>("MailContentHash");

        internal static void Load()
        {
            // A new table per load, so senders read earlier are dropped.
            _hash = new DataHash<MailContentData>("MailContentHash");
            foreach (var unit in WrapperMgr.Read<MailContentData>("MailContentHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static MailContentData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
