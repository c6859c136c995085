namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// 装备背包网格窗口部件
    /// </summary>
    public class EquipBagGridWidget : BaseEquipBagGridWidget<EquipBagGridWidget>, IGrid
    {
        
    }
}
