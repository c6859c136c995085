/*
 * One refinement slot of a piece of equipment, shown in one of three states: locked, open for a
 * new refinement, or refined. Operability, Init and Reset each set the equipment id, the state and
 * any refine info, then refresh. OnRefresh runs the base refresh and then the state's own icon and
 * level-text routine. Selecting the slot sends a RefineGridClick event that carries the slot's
 * refine info.
 */
using DG.Tweening;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Item
{
    public class RefineGridWidget : BaseBagGridWidget<RefineGridWidget>, IGrid
    {
        public Proto.Com.RefineInfo _refineInfo;
        /// <summary>
        /// Defaults to Lock, the first member, until Operability or Init is called.
        /// </summary>
        private GridType _type;
        private ulong _equipID;
        /// <summary>
        /// Static, so every instance shares one animation reference.
        /// </summary>
        private static UIAnimation _uiAnimation;
        private RectTransform _bgFocu;
        public override void Start()
        {
            base.Start();

            _icon.gameObject.SetActive(true);
            // Start swaps in refinement-specific sprites for the grid background and the focus
            // frame.
            _bgGrid.sprite = ResourceMgr.LoadSprite("Culture/Equip/equip_refinebg");
            _bgFocus.sprite = ResourceMgr.LoadSprite("Culture/Equip/equip_refinechoice");
            _bgFocu = _bgFocus.rectTransform;

            OnRefresh();
        }

        public void Operability(ulong ID)
        {
            _equipID = ID;
            _type = GridType.Refining;
            OnRefresh();
        }

        public void Init(ulong ID, Proto.Com.RefineInfo refineInfo)
        {
            _equipID = ID;
            _refineInfo = refineInfo;
            _type = GridType.Refined;
            OnRefresh();
        }

        public void Reset()
        {
            _equipID = 0;
            _refineInfo = null;
            // _refineInfo is cleared before the toggle is turned off, so any OnTogChanged this
            // triggers sends null.
            Tog.isOn = false;
            _type = GridType.Lock;
            // Lock() does not touch the level text, so it is cleared here.
            _level.text = string.Empty;
            OnRefresh();
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();
            switch (_type)
            {
                case GridType.Refined:
                    Refined();
                    break;
                case GridType.Refining:
                    Refining();
                    break;
                case GridType.Lock:
                    Lock();
                    break;

            }
        }

        /// <summary>
        /// Left empty so the base refresh does not overwrite the icon set by Refined, Refining or
        /// Lock.
        /// </summary>
        protected override void SetIconSprite()
        {

        }

        protected override void SetTog()
        {

        }

        private void Refined()
        {
            // The sprite comes from the upgrade table keyed by data id and level, and the level
            // shows as "+3" for level 3. This needs _refineInfo to be set, as Init does.
            var icon = "Culture/Equip/Refine/" + RefineUpgradeHash.GetUnit(_refineInfo.data_id, _refineInfo.level).icon;
            _icon.sprite = ResourceMgr.LoadSprite(icon);
            _level.text = "+" + _refineInfo.level;
        }

        private void Refining()
        {
            _icon.sprite = ResourceMgr.LoadSprite("Culture/Equip/equip_refinenew");
            _level.text = string.Empty;
        }

        private void Lock()
        {
            _icon.sprite = ResourceMgr.LoadSprite("Culture/Equip/equip_refinelock");
        }

        private void OnUIAnimation()
        {
            _uiAnimation = null;
            // Scales the focus frame from 0 to 1.3 over 0.25 s, back to 1 over 0.5 s, and holds
            // for 0.1 s. The callback then calls this method again, so the pulse loops.
            _uiAnimation = UIAnimation.Scale(_bgFocus.rectTransform, Vector3.zero,
                Vector3.one * 1.3f, 0.25f);
            _uiAnimation.AddScale(Vector3.one, 0.5f);
            _uiAnimation.AddScale(Vector3.one, 0.1f,OnUIAnimation);
        }

        /// <summary>
        /// Selecting a slot dispatches event RefineGridClick with its refinement info, or null for an empty
        /// slot, together with a zero id.
        /// </summary>
        protected override void OnTogChanged(bool bOn)
        {
            if (_refineInfo != null)
            {
                EvtDispatcher.Dispatch((int)Logic.EvtType.RefineGridClick, _refineInfo, (ulong)0);

            }
            else
            {
                EvtDispatcher.Dispatch((int)Logic.EvtType.RefineGridClick, null, (ulong)0);
            }
        }

        /// <summary>
        /// Private states; Lock is 0, so it is also the field's default.
        /// </summary>
        private enum GridType
        {
            Lock,
            Refining,
            Refined,
        }
    }
}
