/*
 * A health bar in screen space. Init instantiates a non-interactive Slider prefab and anchors it
 * to the unit's "fx_blood" child, or to the unit itself. Each Update moves the bar to the anchor's
 * screen position, raised first by height in world units. Set changes the value at once or over a
 * half-second eased tween. GetCurHp reads the slider, so during a tween it returns the animated
 * value, not the target.
 */
using DG.Tweening;
using Lannono.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.View.Fight
{
    public class HPSlider : HotFixBase
    {
        GameObject  m_slider;
        Transform   m_mountTf;
        float       m_height;
        float       m_curVal = 10.0f;
        public void Init(string prefab, Transform tf, int maxVal, int curVal, float height)
        {
            string path = "Prefabs/UI/Fight/" + prefab;
            m_slider = ResourceMgr.Instantiate(path);
            Slider slider = m_slider.GetComponent<Slider>();
            slider.interactable = false;
            slider.maxValue = maxVal;
            slider.value = curVal;

            m_mountTf = tf.Find("fx_blood");
            if (m_mountTf == null)
            {
                m_mountTf = tf;
            }

            m_height = height;
        }

        public void Show(bool isShow)
        {
            m_slider.gameObject.SetActive(isShow);
        }

        protected void OnDestroy()
        {
            Destroy(m_slider);
        }

        private void Update()
        {
            Vector3 v3 = m_mountTf.position;
            v3.y += m_height;
            // Uses Camera.main every frame, and the height offset is added in world space before
            // the point is projected.
            m_slider.transform.position = Camera.main.WorldToScreenPoint(v3);
        }

        public void Set(int val, bool immediately = false)
        {
            m_curVal = val;
            Slider slider = m_slider.GetComponent<Slider>();
            if (immediately)
            {
                slider.value = val;
            }
            else
            {
                // OnComplete writes the exact final value once the tween ends.
                slider.DOValue(val, 0.5f).SetEase(Ease.InOutQuad).OnComplete(() => slider.value = val);
            }
        }

        public float GetCurHp()
        {
            return m_slider.GetComponent<Slider>().value;
        }
    }
}
