/*
 * Gives item, compose, refine and role message ids enum names. Each member takes its value
 * straight from the matching MsgNo constant, so a renumbering there reaches these names on the
 * next build, and the enum adds no numbers of its own.
 */
namespace Lannono.Proto.CS
{
    /// <summary>
    /// Item, refine and role message ids, used as CS.Code.X (CS = Lannono.Proto.CS). Message ids come from
    /// MsgNo, the one numbering.
    /// </summary>
    public enum Code
    {
        ITEM_GET_RES = MsgNo.ItemGetRes,
        ITEM_ADD_TRAP = MsgNo.ItemAddTrap,
        ITEM_DEL_TRAP = MsgNo.ItemDelTrap,
        ITEM_USE_REQ = MsgNo.ItemUseReq,
        ITEM_USE_RES = MsgNo.ItemUseRes,
        ITEM_SORT_REQ = MsgNo.ItemSortReq,
        ITEM_SALE_REQ = MsgNo.ItemSaleReq,
        ITEM_DEL_REQ = MsgNo.ItemDelReq,
        END_NEW_REQ = MsgNo.EndNewFlagReq,
        ITEM_COMPOSE_REQ = MsgNo.ItemComposeReq,
        /// <summary>
        /// Same value as CS.Key.itemComposeRes, so both names stand for the one compose answer id.
        /// </summary>
        ITEM_COMPOSE_RES = MsgNo.ItemComposeRes,
        DECOMPOSE_ITEM_REQ = MsgNo.DecomposeItemReq,
        EQUIP_REFINE_NEW_REQ = MsgNo.EquipRefineNewReq,
        /// <summary>
        /// Equal to Command.GS_REFINE_NEW_RESULT and MessageCmd.SC_REFINE_RES: three names for the
        /// one refine answer id.
        /// </summary>
        EQUIP_REFINE_NEW_RES = MsgNo.EquipRefineNewRes,
        EQUIP_REFINE_DELETE_REQ = MsgNo.EquipRefineDeleteReq,
        EQUIP_REFINE_DELETE_RES = MsgNo.EquipRefineDeleteRes,
        EQUIP_REFINE_UPGRADE_REQ = MsgNo.EquipRefineUpgradeReq,
        EQUIP_REFINE_UPGRADE_RES = MsgNo.EquipRefineUpgradeRes,
        ROLE_INFO_RES = MsgNo.RoleInfoRes,
        /// <summary>
        /// Same id as CsCmdTag.TAG_CHAR_SC_LEVELUP and MessageCategory.MC_LEVEL_UP, and
        /// ROLE_ATTR_TRAP below equals MessageCategory.MC_BATTLE_POWER_CHANGE.
        /// </summary>
        ROLE_INFO_TRAP = MsgNo.RoleInfoTrap,
        ROLE_ATTR_RES = MsgNo.RoleAttrRes,
        ROLE_ATTR_TRAP = MsgNo.RoleAttrTrap,
        ROLE_ATTR_POINT_ADD_RES = MsgNo.RoleAttrPointAddRes,
        FIGHT_GROUP_COLOR_TRAP = MsgNo.FightGroupColorTrap,
        GUILD_NAME_GET_REQ = MsgNo.GuildNameGetReq,
        SOCIAL_ALWAYS_ROLE_NTF = MsgNo.SocialAlwaysRoleNtf,
    }
}
