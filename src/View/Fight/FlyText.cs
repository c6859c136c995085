/*
 * Floating combat numbers. FlyText turns a HitInfo into text, picks a font and material by hit
 * mode, and places itself over the target's chest in UI-camera space. It plays one of three
 * flutter animations chosen by FlyTextType. Valid marks a text that is free for reuse: Init and
 * ReInit clear it, and Reset sets it again. Reset runs when the animation passes its end or when
 * the latest 800 ms fallback timer fires, and it also fades the text to transparent. FlyTextMgr
 * keeps these texts in pools per type and hit mask.
 */
using Lannono.Base;
using Lannono.Logic;
using Lannono.Proto.CS;
using UnityEngine;
using Lannono.UI.Base;
using UnityEngine.UI;

namespace Lannono.View.Fight
{
    public enum FlyTextType
    {
        SelfFly,
        OtherFlyRight,
        OtherFlyLeft,

        Count
    }

    public class FlyText : CustomUI
    {
        private FlyTextType m_type;
        private Animator    m_ani;
        private TextMesh    m_text;
        private MeshRenderer _meshrender;
        /// <summary>
        /// Gates the end-of-animation check in Update, so Update does nothing between Reset and the
        /// next play.
        /// </summary>
        bool    m_bUpdate = false;

        /// <summary>
        /// True while the text is idle and can be handed out again; starts true and is cleared as
        /// soon as a play begins.
        /// </summary>
        private bool m_valid = true;
        private int m_playSerial = 0;

        public bool Valid
        {
            get { return m_valid; }
            private set { m_valid = value; }
        }
        /// <summary>
        /// First-time setup. BuildText fills the text and also loads the font and material, which
        /// ReInit later leaves untouched.
        /// </summary>
        public void Init(Transform tf, FlyTextType textType, HitInfo hitInfo)
        {
            m_bUpdate   = true;
            Valid       = false;
            m_type      = textType;

            gameObject.SetActive(true);
            BuildText(hitInfo);
            SetPosition(tf);
            if (m_type == FlyTextType.SelfFly)
            {
                m_text.transform.localScale = Vector3.one * 0.8f;
            } else
            {
                m_text.transform.localScale = Vector3.one;
            }
            PlayAnimation();
        }

        /// <summary>
        /// Reuse path. The font and material stay as Init set them, because the manager reuses a
        /// text only within the same type and hit-mask pool. Alpha is restored because Reset faded
        /// it to 0.
        /// </summary>
        public void ReInit(Transform tf, HitInfo hitInfo)
        {
            m_bUpdate   = true;
            Valid       = false;
            m_text.color = new Color(1, 1, 1, 1);
            SetText(hitInfo);
            gameObject.SetActive(true);
            SetPosition(tf);
            PlayAnimation();
        }

        public override void Awake()
        {
            m_ani = gameObject.GetComponent<Animator>();

            m_text = transform.Find("flutter/Text_value").GetComponent<TextMesh>();
            _meshrender = m_text.GetComponent<MeshRenderer>();
        }

        public override void Update()
        {
            if (m_bUpdate)
            {
                // A normalizedTime above 1 means the state on layer 0 has played past its end, so
                // the text is returned to the pool.
                if (m_ani.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f)
                {
                    Reset();
                }
            }
        }

        void PlayAnimation()
        {
            string aniName = string.Empty;
            switch (m_type)
            {
                case FlyTextType.SelfFly:
                    aniName = "Damage_flutterIn1";
                    break;
                case FlyTextType.OtherFlyRight:
                    aniName = "Damage_flutterIn2";
                    break;
                case FlyTextType.OtherFlyLeft:
                    aniName = "Damage_flutterIn3";
                    break;
            }
            // Skipped when SetPosition has hidden the object because the target is behind the
            // camera. The fallback timer below still frees the text.
            if (gameObject.activeSelf && m_ani != null)
            {
                m_ani.Rebind();
                m_ani.Play(aniName);
            }

            // This is a fallback release after 800 ms, in case the animation is not played or
            // stalls. Only the latest play's timer resets the text, so a text reused before an
            // older timer fires is not hidden and freed early.
            int serial = ++m_playSerial;
            // For example, a text reused 300 ms after a play raises the serial from 1 to 2, so the
            // first timer sees 1 ≠ 2 and leaves the new play alone.
            Helper.TimerHeap.CreateTimer(800, (obj) => { if (serial == m_playSerial) Reset(); });
        }

        void SetPosition(Transform tf)
        {
            // The unit's Chest mount is preferred; without it the unit's own position is used.
            Transform target = tf.Find(UnitMount.Chest.ToString());
            Vector3 pos = transform.position;
            if (target != null)
            {
                pos = target.position;
            } else
            {
                pos = tf.position;
            }

            if (Camera.main != null)
            {
                Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);
                // A negative z from WorldToScreenPoint means the point is behind the main camera,
                // so the text is hidden instead of placed.
                if (screenPos.z < 0)
                {
                    gameObject.SetActive(false);
                    return;
                }

                screenPos.z = 0;

                // The screen point, with z cleared, is mapped through the UI camera. z is then
                // zeroed again in local space so the text lies on its parent's plane.
                screenPos = SingletonBehaviour<Scene>.Instance.UICamera.ScreenToWorldPoint(screenPos);
                transform.position = new Vector3(screenPos.x, screenPos.y, 0);
                transform.localPosition = new Vector3(transform.localPosition.x,
                    transform.localPosition.y, 0);
            }
        }

        void Reset()
        {
            Valid        = true;
            m_bUpdate   = false;
            // Alpha 0 hides the text while the object stays active, ready for ReInit.
            m_text.color = new Color(1, 1, 1, 0);
        }

        bool IsMode(uint hitmodes, HitMode mode)
        {
            // hit_modes is a bit mask, and this returns true when any bit of mode is set in it.
            return (hitmodes & (uint)mode) != 0;
        }

        void BuildText(HitInfo hitInfo)
        {
            HitMode hitMode = SetText(hitInfo);

            string path = "Prefabs/UI/Font/";
            // Special hits use separate prefabs for self and target. For example, a crit on self
            // loads "Prefabs/UI/Font/SelfSpecialCrit", and a mask that is exactly HeapHeal loads
            // "Prefabs/UI/Font/HeapHeal".
            if (hitMode == HitMode.SpecialCrit)
            {
                if (m_type == FlyTextType.SelfFly)
                {
                    path = path + "Self" + hitMode.ToString();
                } else
                {
                    path = path + "Target" + hitMode.ToString();
                }
            } else
            {
                path = path + hitMode.ToString();
            }
            // Only the font and material are read from the loaded prefab's Text; nothing is
            // instantiated.
            Text text = Lannono.Base.ResourceMgr.Load<GameObject>(path).GetComponent<Text>();
            _meshrender.sharedMaterial = text.material;
            m_text.font = text.font;
        }

        /// <summary>
        /// Returns the mode that picks the font. The first bit found, in the order Crit, Dodge,
        /// Block, Immunity, Absorb, Thorn, maps to SpecialCrit, HeapDec maps to HeapModify, and any
        /// other mask comes back unchanged. For example, Crit with damage 250 shows the crit label
        /// followed by "250" at scale 1.5.
        /// </summary>
        HitMode SetText(HitInfo hitInfo)
        {
            var hitMode = (HitMode)hitInfo.hit_modes;

            m_text.text = "";
            if (hitInfo.damage != 0)
            {
                m_text.text = hitInfo.damage.ToString();
            }

            bool isSpecial = false;
            if (IsMode(hitInfo.hit_modes, HitMode.Crit))
            {
                isSpecial = true;
                m_text.text = DataMgr.Wrapper.Language.GetStr("ui_fly_text_crit") + m_text.text;
                m_text.transform.localScale = Vector3.one * 1.5f;
            } else if (IsMode(hitInfo.hit_modes, HitMode.Dodge))
            {
                isSpecial = true;
                m_text.text = DataMgr.Wrapper.Language.GetStr("ui_fly_text_dodge");
            } else if (IsMode(hitInfo.hit_modes, HitMode.Block))
            {
                isSpecial = true;
                m_text.text = DataMgr.Wrapper.Language.GetStr("ui_fly_text_block") + m_text.text;
            } else if (IsMode(hitInfo.hit_modes, HitMode.Immunity))
            {
                isSpecial = true;
                m_text.text = DataMgr.Wrapper.Language.GetStr("ui_fly_text_immunity");
            } else if (IsMode(hitInfo.hit_modes, HitMode.Absorb))
            {
                isSpecial = true;
                m_text.text = DataMgr.Wrapper.Language.GetStr("ui_fly_text_absorb");
            } else if (IsMode(hitInfo.hit_modes, HitMode.Thorn))
            {
                isSpecial = true;
                m_text.text = DataMgr.Wrapper.Language.GetStr("ui_fly_text_thorns") + m_text.text;
            } else if (IsMode(hitInfo.hit_modes, HitMode.HeapHeal))
            {
                m_text.text = "+" + m_text.text;
            } else if (IsMode(hitInfo.hit_modes, HitMode.HeapModify))
            {
                m_text.text = "+" + m_text.text;
            } else if (IsMode(hitInfo.hit_modes, HitMode.HeapDec))
            {
                m_text.text = "-" + m_text.text;
                // A HeapDec with zero damage shows nothing rather than a lone "-".
                if (hitInfo.damage == 0)
                {
                    m_text.text = "";
                }
                hitMode = HitMode.HeapModify;
            }
            if (isSpecial)
            {
                hitMode = HitMode.SpecialCrit;
            }

            return hitMode;
        }
    }
}
