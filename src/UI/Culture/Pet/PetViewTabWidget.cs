/*
 * Pet view with two tabs whose titles are added in tab order. Each tab builds its panel widget
 * first, then a bag page from the shared "Culture/Item/BagPageWidget" prefab. The page's Panel is
 * linked so selections reach the panel.
 */
using Lannono.DataMgr.Wrapper;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using Lannono.View;

namespace Lannono.UI.Culture.Pet
{
	public class PetViewTabWidget : MajorTabWidget <PetViewTabWidget>
	{
		#region 变量定义
		public int TabIndex;
		#endregion 
		#region 方法定义

		override protected void OnGetTitles(List<string> titles)
		{
			titles.Add(Language.GetStr("列表"));
            titles.Add(Language.GetStr("图鉴"));
        }

		override protected void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
		{
			switch (tabIdx)
			{
				// The first tab is the pet list with its operate panel, and the second is the
				// handbook with its own panel. Any other index adds no widgets.
				case TabIdx.First:
					{
						var operate = Widget<PetOperatePanelWidget>.Create(); 
						widgets.Add(operate);

						var bag = Widget<PetBagPageWidget>.Create("Culture/Item/BagPageWidget");
						bag.Panel = operate;
						widgets.Add(bag);
					}
					break;
				case TabIdx.Second:
					{
						var operate = Widget<PetMookPanelWidget>.Create();
						widgets.Add(operate);

						var bag = Widget<PetMookPageWidget>.Create("Culture/Item/BagPageWidget");
						bag.Panel = operate;
						widgets.Add(bag);
					}
					break;
			}
		}
		#endregion
    }
}
