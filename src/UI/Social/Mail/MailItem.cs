/*
 * Shows one mail entry in a list row. Awake caches three Text components under the row, and Init
 * must run after it because it writes through them. Init stores the mail record and sets the title
 * according to the mail type. It then converts the Unix timestamp into a date string and updates
 * the read marker from is_open.
 */
using UnityEngine.UI;
using Proto = Lannono.Proto;
using Lannono.View;
using Lannono.Proto.CS;
using Lannono.DataMgr.Wrapper;
using Lannono.Base;
using Utils = Lannono.UI.Base.Utils;

namespace Lannono.UI.Social.Mail
{
    class MailItem : HotFixBase
    {
        private Text _name;
        private Text _time;
        private Text _icon;

        public Proto.Com.MailInfo _mailInfo;

        public override void Awake()
        {
            _name = Utils.FindComponent<Text>(transform, "Text_title");
            _time = Utils.FindComponent<Text>(transform, "Text_date");
            _icon = Utils.FindComponent<Text>(transform, "Text_read");
        }

        public void Init(Proto.Com.MailInfo info)
        {
            _mailInfo = info;

            // Mail types other than SYSTEM and ROLE leave the title text as it is in the prefab.
            switch ((MailType)info.type)
            {
                case MailType.SYSTEM:
                    SystemMail();
                    break;
                case MailType.ROLE:
                    RoleMail();
                    break;
            }
            System.DateTime time = Lannono.View.Base.Utils.UnixTimestampToDateTime((long)_mailInfo.time);

            // Month and day are not zero-padded, so single-digit values appear as one digit
            // between the dashes.
            _time.text = time.Year.ToString() + "-" + time.Month.ToString() + "-" + time.Day.ToString();
            SetMailState();
        }

        private void SystemMail()
        {
            // A nonzero sender_id is a key into MailContentHash, and that record's nickname
            // becomes the title. A zero sender_id falls back to the mail's own title key.
            if (_mailInfo.sender_id != 0)
            {
                Proto.FM.MailContentData mailData = DataMgr.Wrapper.MailContentHash.GetUnit((int)_mailInfo.sender_id);
                _name.text = DataMgr.Wrapper.Language.GetStr(mailData.nickname);
            }
            else
                _name.text = DataMgr.Wrapper.Language.GetStr(_mailInfo.title);
        }

        private void RoleMail()
        {
            _name.text = DataMgr.Wrapper.Language.GetStr(_mailInfo.title);
        }

        /// <summary>
        /// The marker is active while is_open is false and hidden once it is true. The method is
        /// public so the row can be updated again without rebuilding it.
        /// </summary>
        public void SetMailState()
        {
            // The "Text_read" marker is shown once the mail is read (reading clears is_open, MailMgr.MailReadNtf).
            if (!_mailInfo.is_open)
            {
                _icon.gameObject.SetActive(true);
                return;
            }

            _icon.gameObject.SetActive(false);
        }
    }
}
