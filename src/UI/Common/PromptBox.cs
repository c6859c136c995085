/*
 * Shows a full-screen text prompt on the top UI canvas and hides it again through a timer. The
 * constructor builds and lays out the object once. Init can be called again and again to show new
 * text. Each call replaces the pending timer, so only the latest message decides when the box
 * closes. CancelInvoke drops the timer without hiding the box.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Text = UnityEngine.UI.Text;
using Vector3 = UnityEngine.Vector3;

namespace Lannono.UI.Common
{
    public class PromptBox
    {
        private UnityEngine.GameObject _go;
        private Lannono.Base.Timer _timer;
        private Text _text;

        public UnityEngine.Transform transform
        {
            get { return _go.transform; }
        }

        public UnityEngine.GameObject gameObject
        {
            get { return _go; }
        }

        public PromptBox()
        {
            var go = ResourceMgr.Instantiate("Prefabs/UI/Common/PromptBox");
            _go = go;
            _text = go.transform.FindComponent<Text>("Text");
            go.transform.SetParent(UIRoot.GetCanvas(CanvasLevel.Top));
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            // Anchors of 0 to 1 with zero offsets stretch the rect so the box fills the top canvas
            // whatever its size.
            var rectTransform = go.transform.GetComponent<UnityEngine.RectTransform>();
            rectTransform.anchorMax = Vector3.one;
            rectTransform.anchorMin = Vector3.zero;
            rectTransform.offsetMin = Vector3.zero;
            rectTransform.offsetMax = Vector3.zero;
            // The added Canvas with overrideSorting draws this box in the UI sorting layer at
            // order 1, separate from its parent canvas's own order.
            UnityEngine.Canvas canvas = go.AddComponent<UnityEngine.Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingLayerName = LayerName.UI;
            canvas.sortingOrder = 1;
        }

        public void SetActive(bool active)
        {
            _go.gameObject.SetActive(active);
        }

        public void Init(string content)
        {
            _text.text = content;
            _go.SetActive(true);
            // A previous timer that is still live is flagged for deletion, so its expiry cannot
            // hide this newer message. A destroyed one needs no flag.
            if (_timer != null && !_timer.Destoryed)
            {
                _timer.DeleteTag = true;
            }
            // When the timer fires, Close hides the box. The object is kept for reuse, not
            // destroyed.
            _timer = global::Helper.TimerHeap.CreateTimer(2000, p =>
            {
                Close();
            });
        }

        void Close()
        {
            _go.SetActive(false);
        }

        /// <summary>
        /// 取消计时器
        /// </summary>
        public void CancelInvoke()
        {
            // Nulling the reference after flagging it makes a second call do nothing.
            if (_timer != null)
            {
                _timer.DeleteTag = true;
                _timer = null;
            }
        }
    }
}
