/*
 * Tips button kinds numbered implicitly from eTipsBtnType_Min = 0: Use is 1, DurableFix is 12 and
 * eTipsBtnType_Max is 13. The real buttons lie strictly between the two bounds, so a loop from Min
 * + 1 to below Max visits all twelve.
 */
using Lannono.UI.Base;
using Lannono.Bag;
using Lannono.Logic;
using Lannono.Proto;
using Lannono.DataMgr;
using Lannono.UI.Culture.Market;
using TableTool;
using Lannono.UI.Culture.Role;
using Lannono.UI.Trade;
using Lannono.Utility;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Card;

namespace Lannono.UI.Culture.Item
{
    public enum ETipsBtnType
    {
        eTipsBtnType_Min = 0,

        //背包
        eTipsBtnType_Use,       //使用
        eTipsBtnType_Wear,      //穿戴
        eTipsBtnType_UnWear,    //脱卸
        eTipsBtnType_Upgrade,   //升级
        eTipsBtnType_Compose,   //合成
        eTipsBtnType_Refine,    //精炼
        eTipsBtnType_Sale,      //出售
        eTipsBtnType_Resolve,   //回收
        eTipsBtnType_HP,        //补气
        eTipsBtnType_MP,        //补术
        eTipsBtnType_Send,      //赠送

        eTipsBtnType_DurableFix,//耐久度修复

        eTipsBtnType_Max,
    }
}
