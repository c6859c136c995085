/*
 * Progress dialog for batch decomposition, showing the remaining count against the batch total;
 * its Cancel button hides it, which stops the panel's timer from sending more, and sets the
 * panel's _isOnly back to true.
 */
using Lannono.UI.Base;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Equip
{
    /// <summary>
    /// 正在装备分解界面
    /// </summary>
    public class DecomposeWaitWidget : Widget<DecomposeWaitWidget>
    {
        private Button _cancel;

        private int _num;
        private Text _NumText;
        
        public override void Awake()
        {
            _cancel = Utils.FindComponent<Button>(transform,"Cancel");
            _cancel.onClick.AddListener(CloseWidget);
            _NumText = Utils.FindComponent<Text>(transform, "CurNum");
            _num = 0;
        }

        void CloseWidget()
        {
            gameObject.SetActive(false);
            DeComposePanelWidget deComposePanelWidget = Widget<DeComposePanelWidget>.GetWidget();
            deComposePanelWidget._isOnly = true;
        }

        public void SetNumMax(int num)
        {
            _num = num;
            // Starts the display at the full count, for example "5/5", and the panel then passes
            // the remaining count after each success, giving "4/5".
            TipsRefresh(num);
        }

        public void TipsRefresh(int curNum)
        {
            _NumText.text = $"{curNum}/{_num}";
        }
    }
}
