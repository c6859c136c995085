// Stand-in for Unity's UGUI Image (Unity engine, not available here).
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        private Sprite m_Sprite;
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        // Kept within 0..1 as UGUI does.
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); }
        }

        // On a placeholder object the image stands for one set up in the prefab: it shows a blank sprite.
        internal override void OnPlaceholderAdd()
        {
            if (m_Sprite == null)
            {
                m_Sprite = new Sprite();
                m_Sprite.name = gameObject.name;
            }
        }

        // Sizes the rect to the sprite's pixel size; placeholder sprites have none, so then the
        // rect keeps its size.
        public void SetNativeSize()
        {
            if (m_Sprite == null)
            {
                return;
            }
            Rect r = m_Sprite.rect;
            if (r.width > 0f && r.height > 0f)
            {
                rectTransform.sizeDelta = new Vector2(r.width, r.height);
            }
        }
    }
}
