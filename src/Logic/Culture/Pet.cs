/*
 * Treats pets as items with an extra pet table lookup and an uncolored name, and keeps a per-role
 * pet collection tied to the shared role channel.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Net;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using System.Collections.Generic;

namespace Lannono.Logic.Culture
{
    public class Pet : Item
    {
        private Channel Channel;

        //基础属性
        public List<EquipAttr> BaseAttrs { get; set; }

        public PetData GetPetData()
        {
            return DataMgr.Wrapper.PetHash.GetUnit(ItemInfo.data_id, true);
        }

        /// <summary>
        /// Unlike Item.GetName, this returns the localized name without a color tag.
        /// </summary>
        public override string GetName()
        {
            return DataMgr.Wrapper.Language.GetStr(GetData().name);
        }
    }

    public class PetHash : IObjHash<ulong, Pet>
    {
        public ulong RoleId { get; private set; }

        public PetHash(ulong roleId)
        {
            RoleId = roleId;
            Channel = RoleHash.Channel;
        }
    }
}
