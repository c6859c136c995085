/*
 * Drives one bag slot. This is the base for grid widgets that are parameterised by their own
 * derived type, which must implement IGrid. Awake looks up child images, texts and toggles by
 * name. Start wires the root toggle, a press-and-hold handler and a quality light effect.
 * Assigning Id runs OnRefresh, which first resolves _full from equips, bag items or the item
 * table, then lets each Set* step read _full to update the icon, count, quality frame, bind mark
 * and overridable hooks. Selecting the toggle reports Id through OnClickGrid, and holding opens
 * the tip panel for _full.
 */
using System;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Logic = Lannono.Logic;
using Proto = Lannono.Proto;
using Utils = Lannono.UI.Base.Utils;
using Lannono.View;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Item
{
    public class BaseBagGridWidget <T> : Widget <T> where T : Widget <T>, IGrid, new()
    {
        #region 变量定义

        protected Transform myTransform;

        protected Image _bgGrid;
        protected Image _bgFocus;
        protected Image _bgDisable;
        protected Image _icon;
        protected Image _bind;
        protected Image _bgTag;
        protected Image _bgQuality;
        protected Image _bgMask;
        protected Text _txtCount;
        protected Text _level;
        protected Text _txTag;
        public Toggle Tog;
        protected Toggle _check;
        /// <summary>
        /// Resolved item for the current Id, or null for an empty slot. Every Set* step and the
        /// tips read it, so SetFullInfo has to run before them.
        /// </summary>
        protected Logic.Culture.Equip _full;

        protected GameObject _fx;

        public ulong _id { get; set; }
        /// <summary>
        /// Assigning Id redraws the whole slot at once through OnRefresh, even when the value is
        /// unchanged.
        /// </summary>
        public ulong Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                OnRefresh();
            }
        }

        public ToggleGroup Togg
        {
            set
            {
                // Tog is found in Awake, so this setter needs Awake to have run first.
                this.Tog.group = value;
            }
        }

        public bool IsFocus
        {
            set
            {
                if (Tog != null)
				{
					var isOn = Tog.isOn;
					if (isOn != value)
					{
                        // Interactable is turned off around the change because OnTogChanged only
                        // clicks while interactable is true. A focus change made in code therefore
                        // never fires OnClickGrid.
                        Tog.interactable = false;
                        Tog.isOn = value;
                        Tog.interactable = true;
                    }
                }
            }
        }


        protected Action<ulong> _onClickGrid { get; set; }


        public Action<ulong> OnClickGrid
        {
            get
            {
                return _onClickGrid;
            }
            set
            {
                _onClickGrid = value;
            }
        }


        public bool BreakClick { get; set; }


        #endregion


        #region 方法定义
        public override void Awake()
        {
            myTransform = this.transform;
            _txtCount = Utils.FindComponent<Text>(this.transform, "Count");
            _level = Utils.FindComponent<Text>(this.transform, "Level");
            _icon = Utils.FindComponent<Image>(this.transform, "Icon");
            _bgGrid = Utils.FindComponent<Image>(this.transform, "bg");
            _bgQuality = Utils.FindComponent<Image>(this.transform, "bgQuality");
            _bind = Utils.FindComponent<Image>(this.transform, "BindSign");
            _bgFocus = Utils.FindComponent<Image>(this.transform, "bgFocus");
            _bgDisable = Utils.FindComponent<Image>(this.transform, "bgDisable");
            _check = Utils.FindComponent<Toggle>(this.transform, "togCheck");
            _bgTag = Utils.FindComponent<Image>(this.transform, "bgTag");
            _txTag = Utils.FindComponent<Text>(this.transform, "bgTag/txtValue");
            // Tog is the Toggle on the slot root itself, not on a child. It carries both selection
            // and click.
            Tog = this.transform.GetComponent<Toggle>();
            _bgMask = Utils.FindComponent<Image>(this.transform, "Mask");
        }

        public override void Start()
        {
            base.Start();
            Tog.onValueChanged.AddListener(OnTogChanged);
            AddPointHold();
            // The light effect is chosen once here from _full as it stands at Start, and later Id
            // changes do not rebuild it.
            SetGridFX();
        }

        virtual protected bool ShowGridEffect()
        {
            return true;
        }

        void SetGridFX()
        {
            if ( !this.ShowGridEffect())
                return;

            var color = GetColorType();

            // Colors 0 and 1 get no light. For example, color 3 loads the effect unit keyed
            // "ui_bag_light_3" and applies its path and per-axis scale.
            if ( color > 1 )
            {
                var uieffect = Lannono.DataMgr.Wrapper.UiEffectHash.GetUnit( "ui_bag_light_" + color.ToString() );
                _fx = Utils.ShowUIEffect(this.gameObject, uieffect.fx_path, 0.01f);
                Utils.RectTransform(_fx.transform).localScale = new Vector3(uieffect.fx_scale_x, uieffect.fx_scale_y, uieffect.fx_scale_z);
                // Moving the check toggle to the last sibling draws it above the new effect, since
                // Unity renders later siblings on top.
                _check.transform.SetAsLastSibling();
            }
        }

        virtual protected void AddPointHold()
        {
            // Attaches an OnPointHold to the slot, passing 1f and the hold-start and hold-end
            // callbacks. Hold start opens the tip panel.
            myTransform.gameObject.AddComponent<OnPointHold>().Init(1f, OnHoldOn, OnHoldUp);
        }

        virtual protected void OnTogChanged(bool bOn)
        {
            // Requiring interactable filters out changes made through IsFocus and empty slots,
            // which SetTog makes non-interactable. Turning the toggle off never clicks.
            if (Tog.interactable == true && bOn == true)
            {
                OnClick();
            }
        }


        virtual protected void SetTog()
        {
            // Empty slots (Id 0) cannot be selected.
            Tog.interactable = (Id != 0);
        }

        virtual protected void SetLevel()
        {

        }

        virtual protected void SetLimitSprite()
        {
        }

        private int GetColorType()
        {
            // Color comes from the equipment's own spec when that is present, otherwise from the
            // item table row's color. It is 0 when _full or both sources are missing.
            int colortype = 0;

            if (_full?.EquipSpecInfo != null )
            {
                colortype = _full.GetColorType();
            }
            else if (_full?.GetData() != null )
            {
                colortype = _full.GetData().color;
            }

            return colortype;
        }

        void SetColorSprite()
        {
            var color = GetColorType();

            // Any positive color picks a frame sprite by number; for example, color 2 loads
            // "Culture/Item/UIcom_item_quality2". A color of 0 or below hides the frame. The
            // activeSelf checks skip redundant SetActive calls.
            if (color > 0)
            {
                _bgQuality.sprite = ResourceMgr.LoadSprite("Culture/Item/UIcom_item_quality" + color);

                if ( _bgQuality.gameObject.activeSelf == false )
                {
                    _bgQuality.gameObject.SetActive(true);
                }
            }
            else
            {
                if (_bgQuality.gameObject.activeSelf == true)
                {
                    _bgQuality.gameObject.SetActive(false);
                }
            }
        }

        virtual protected void SetIconSprite()
        {
            if (_full == null)
            {
                if (_icon.gameObject.activeSelf)
    			{
                    _icon.gameObject.SetActive(false);
                }
            }
            else
            {
                var itemdata = _full?.GetData();
                // If _full exists but has no table data, the icon keeps its previous sprite and
                // visibility.
                if ( itemdata != null )
                {
                    // Equipment classes load from the equip icon folder and everything else from
                    // the item icon folder, both named by the table's icon field.
                    if ( Utils.IsEquipType(itemdata.classify))
                    {
                        _icon.sprite = ResourceMgr.LoadSprite("Culture/Equip/Icon/" + itemdata.icon );
                    }
                    else
                    {
                        _icon.sprite = ResourceMgr.LoadSprite("Culture/Item/Icon/" + itemdata.icon);
                    }

                    if (_icon.gameObject.activeSelf == false)
                    {
                        _icon.gameObject.SetActive(true);
                    }
                }
            }
        }

        virtual protected void SetBind()
        {
            if (_full == null)
            {
                if (_bind.gameObject.activeSelf)
                {
                    _bind.gameObject.SetActive(false);
                }
            }
            else
            {
                // Shown only when the item instance is marked bound. Table-only entries built by
                // SetFullInfo carry a fresh ItemInfo that sets no bind flag.
                bool bind = (_full != null && _full.ItemInfo != null && _full.ItemInfo.is_bind);

                if (bind != _bind.gameObject.activeSelf)
                {
                    _bind.gameObject.SetActive(bind);
                }
            }
        }

        virtual protected void SetTag()
        {
        }

        virtual protected void SetCount()
        {
            //有装备的地方单个情况不显示数量
            if (_full != null && _full.ItemInfo != null && _full.ItemInfo.overlap_count > 1)
            {
                // For example, a stack of 5 shows "5", while a stack of 1 shows nothing.
                _txtCount.text = _full.ItemInfo.overlap_count.ToString();
            }
            else
            {
                _txtCount.text = string.Empty;
            }
            
        }

        virtual protected void OnClick()
        {
            // Reports the slot Id to whatever callback the page assigned; with none assigned,
            // nothing happens.
            OnClickGrid?.Invoke(Id);
        }

        /// <summary>
        /// Lookup order is equips, then bag items, then the static item table. The table case
        /// always builds a new _full for the current Id.
        /// </summary>
        virtual protected void SetFullInfo()
        {
            if (Id == 0)
            {
                _full = null;
			}
            else if (Helper.MainRole.Equips.Gets().ContainsKey(Id))
            {
                _full = Helper.MainRole.Equips.Get(Id);
            }
            else if (Helper.MainRole.Items.Gets().ContainsKey(Id))
            {
                // Bag items are wrapped in a fresh Equip that holds only the bag's ItemInfo.
                _full = new Logic.Culture.Equip();
                _full.ItemInfo = Helper.MainRole.Items.Get(Id).ItemInfo;
            }
            else if ( Lannono.DataMgr.Wrapper.ItemHash.GetUnit((int)Id, false) != null )
            {
                // Ids that exist only in the item table are shown as a single unit. data_id is the
                // Id cast to int and overlap_count is 1, so SetCount shows no number.
                _full = new Logic.Culture.Equip();

                Proto.Com.ItemInfo itemInfo = new Proto.Com.ItemInfo();
                itemInfo.data_id = (int)Id;
                itemInfo.overlap_count = 1;
                _full.ItemInfo = itemInfo;
            }
        }

        virtual protected Logic.Culture.Equip GetFullInfo()
        {
            return _full;
        }

        override protected void OnRefresh()
        {
            // SetFullInfo goes first because every following step reads _full.
            SetFullInfo();
            SetTog();
            SetIconSprite();
            SetCount();
            SetColorSprite();
            SetLimitSprite();
            SetLevel();
            SetBind();
            SetTag();
        }

        virtual protected void OnHoldOn()
        {
            ShowTips();

        }

        virtual protected void OnHoldUp()
        {

        }

        virtual protected void ShowTips()
        {
            // Opens the tip panel with _full, which is null for an empty slot.
            BagTips.Open(GetFullInfo());

        }
        #endregion

    }

}
