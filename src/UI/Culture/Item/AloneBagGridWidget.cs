namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// 单独背包网格窗口部件
    /// 交互方式为：显示Tips后，必须单击其它页才能返回
    /// </summary>
    public class AloneBagGridWidget : BaseAloneBagGridWidget<AloneBagGridWidget>, IGrid
    {
        
    }
}
