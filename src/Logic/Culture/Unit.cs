/*
 * Base unit model holding role info, attributes and a group color. Id and DataId read from
 * RoleInfo and fall back to 0 when it is null; DataId is the role's classes value. The virtual
 * members return defaults for subclasses to override: no class data, male, not a char, and empty
 * model and animator names.
 */
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;

namespace Lannono.Logic.Culture
{
    public class Unit
    {
        public RoleInfo RoleInfo { get; set; }
        public RoleAttr RoleAttr { get; set; }
        public int GroupColor { get; set; }

        public ulong Id
        {
            get
            {
                ulong id = 0;
                if (RoleInfo != null)
                {
                    id = RoleInfo.id;
                }

                return id;
            }
        }

        public int DataId
        {
            get
            {
                int data = 0;
                if (RoleInfo != null)
                {
                    data = RoleInfo.classes;
                }

                return data;
            }
        }

        public void Init(ulong id)
        {

        }

        public virtual ClassesData Data()
        {
            return null;
        }

        public virtual bool IsMale()
        {
            return true;
        }
        
        public virtual bool IsChar()
        {
            return false;
        }
        
        public virtual string ModelName()
        {
            return string.Empty;
        }
        
        public virtual string AnimatorControllerName()
        {
            return string.Empty;
        }
    }
}
