/*
 * Shows a popup describing one item or equipment piece, choosing between a plain item panel, a
 * single equipment panel, or two equipment panels side by side that compare the viewed piece with
 * one the main role wears. Each static Open overload creates the widget, stores the Equip to show
 * and the display flags, and parents it to the top canvas. Start then calls Refresh, which picks
 * the Load method for the case. Each Load method instantiates its tips prefab once under a holder
 * transform, fills it, and toggles which holders are visible. A mask click or any child panel's
 * close callback destroys the whole popup.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DataMgr = Lannono.DataMgr.Wrapper;
using UIRoot = Lannono.UI.UIRoot;
using Utils = Lannono.UI.Base.Utils;
using ResourceMgr = Lannono.Base.ResourceMgr;
using EvtHandler = Lannono.Base.EvtHandler;
using Lannono.Base;
using Lannono.UI.Base;
using DataWrap = Lannono.DataMgr.Wrapper;
using Lannono.View;
using Lannono.Proto.Com;
using Lannono.Logic.Culture;
using Lannono.Proto.FM;
using Lannono.UI.Culture.Role;

namespace Lannono.UI.Culture.Item
{
    using Equip = Lannono.Logic.Culture.Equip;

    public class BagTips : Widget<BagTips>
    {
        public ulong RoleId { get; set; }

        /// <summary>
        /// Holder transforms found by name in Awake; the Load methods and Refresh call SetActive on
        /// them directly, so the prefab must contain every one of these children.
        /// </summary>
        private Transform _tfItemTips = null;
        private Transform _tfBagEquipTips = null;
        private Transform _tfWearEquipTips = null;
        private Transform _tfAloneEquipTips = null;
        /// <summary>
        /// Child panels are created lazily on first use and then reused; each is parented under its
        /// matching holder.
        /// </summary>
        private ItemTips _itemTips = null;
        private EquipTips _bagEquipTips = null;
        private EquipTips _wearEquipTips = null;
        private EquipTips _aloneEquipTips = null;
        /// <summary>
        /// Set by Open; when true Refresh shows the viewed piece in the wear panel and skips every
        /// other path.
        /// </summary>
        private bool _bEquipGrid = false;
        /// <summary>
        /// Set by Open; when true and _bEquipGrid is false, Refresh shows the single stand-alone
        /// equipment panel instead of a comparison.
        /// </summary>
        protected bool _bAlone = false;

        /// <summary>
        /// The Equip being described; Refresh returns without showing anything if it or its
        /// ItemInfo is null.
        /// </summary>
        protected Equip FullInfo;

        private RectTransform _equipRect;
        private bool _bNoBtn;
        public override void Awake()
        {
            _tfItemTips = this.transform.Find("ItemTips");
            _tfBagEquipTips = this.transform.Find("EquipTips_bag");
            _tfWearEquipTips = this.transform.Find("EquipTips_wear");
            _tfAloneEquipTips = this.transform.Find("EquipTips_alone");

            if (_tfWearEquipTips != null)
            {
                _equipRect = _tfWearEquipTips.GetComponent<RectTransform>();
            }

            // The full-screen "Mask" child is turned into a button, so a click outside the panels
            // closes the popup.
            var btnMask = Utils.GetGoButton(Utils.FindComponent<Image>(transform, "Mask").gameObject);
            btnMask.onClick.AddListener(DestroyMyself);
        }

        public override void Start()
        {
            base.Start();

            // Refresh runs here rather than in Awake because Open assigns FullInfo and the flags
            // after Create returns, and Start runs later.
            Refresh();

            // The popup gets its own Canvas with override sorting, order 1 on the "UI" layer, so
            // it draws by its own sort order; the GraphicRaycaster lets its buttons take clicks on
            // that nested canvas.
            gameObject.AddComponent<GraphicRaycaster>();
            var canvas = transform.GetComponent<Canvas> ();
            if (canvas == null) {
                canvas = gameObject.AddComponent<Canvas> ();
            }
            canvas.overrideSorting = true;
            canvas.sortingLayerName = "UI";
            canvas.sortingOrder = 1;
        }

        /// <summary>
        /// Resolves an id in three steps: an owned equipment instance, then an owned item wrapped
        /// in a new Equip, then a static item data id. For example, an id of 1001 that is not owned
        /// but exists in ItemHash yields an Equip whose ItemInfo has data_id 1001 and overlap_count
        /// 1. Returns null for 0 or when no step matches.
        /// </summary>
        protected virtual Equip GetFullInfo(ulong id)
        {
            if (id == 0)
                return null;

            Equip equip = null;
            if (Helper.MainRole.Equips.Gets().ContainsKey(id))
            {
                equip = Helper.MainRole.Equips.Get(id, true);
            }
            else if (Helper.MainRole.Items.Gets().ContainsKey(id))
            {
                equip = new Equip();
                equip.ItemInfo = Helper.MainRole.Items.Get(id, true).ItemInfo;
            }
            else if (DataWrap.ItemHash.GetUnit((int)id, false) != null)
            {
                equip = new Equip();
                ItemInfo itemInfo = new ItemInfo();
                itemInfo.data_id = (int)id;
                itemInfo.overlap_count = 1;
                equip.ItemInfo = itemInfo;
            }

            return equip;
        }

        /// <summary>
        /// Builds the popup from an id through GetFullInfo; this overload does not set RoleId.
        /// </summary>
        public static BagTips Open(ulong id, bool bEquipGrid = false, bool bAlone = true, bool bNoBtn = false)
        {
            if (id == 0)
                return null;

            var tips = Widget<BagTips>.Create("");
            tips.FullInfo = tips.GetFullInfo(id);
            tips._bEquipGrid = bEquipGrid;
            tips._bAlone = bAlone;
            tips._bNoBtn = bNoBtn;
            tips.SinkWidget(false);
            // SetParent keeps the world position by default, which can leave a nonzero local z
            // under the new canvas, so the next line resets z to 0 and keeps x and y.
            tips.transform.SetParent(UIRoot.GetCanvas(CanvasLevel.Top));
            tips.transform.localPosition = new Vector3(tips.transform.localPosition.x, tips.transform.localPosition.y, 0);
            return tips;
        }

        /// <summary>
        /// Uses the given Equip as is, rejecting null or a missing ItemInfo, and passes roleId on
        /// to the equipment panels.
        /// </summary>
        public static BagTips Open(Equip lcEquip, bool bEquipGrid = false, bool bAlone = true, bool bNoBtn = false, ulong roleId = 0)
        {
            if (lcEquip == null || lcEquip.ItemInfo == null)
                return null;

            var tips = Widget<BagTips>.Create("");
            tips.RoleId = roleId;
            tips.FullInfo = lcEquip;
            tips._bEquipGrid = bEquipGrid;
            tips._bAlone = bAlone;
            tips._bNoBtn = bNoBtn;
            tips.SinkWidget(false);
            tips.transform.SetParent(UIRoot.GetCanvas(CanvasLevel.Top));
            tips.transform.localPosition = new Vector3(tips.transform.localPosition.x, tips.transform.localPosition.y, 0);
            return tips;
        }

        /// <summary>
        /// Used for anything whose classify is not an equipment type; hides the wear and bag
        /// holders so only the item panel shows.
        /// </summary>
        private void LoadItemTips()
        {
            if (_itemTips == null)
            {
                var goItemTips = ResourceMgr.Instantiate("Prefabs/UI/Culture/Item/ItemTips");
                var itemTips = new ItemTips();
                itemTips.InitGameObject(goItemTips);
                _itemTips = itemTips;
                _itemTips.transform.SetParent(_tfItemTips);
                _itemTips.OnClickEvent = OnTipsClose;
                goItemTips.transform.localScale = Vector3.one;
                goItemTips.transform.localPosition = Vector3.zero;
            }

            _itemTips.FullInfo = this.FullInfo;
            _itemTips.IsEquipGrid = false;
            _itemTips.IsNoBtn = _bNoBtn;
            _tfItemTips.gameObject.SetActive(true);
            _tfWearEquipTips.gameObject.SetActive(false);
            _tfBagEquipTips.gameObject.SetActive(false);
            _itemTips.Refresh();
        }

        /// <summary>
        /// Shows a single equipment panel with buttons always off, whatever _bNoBtn says, and hides
        /// every other holder.
        /// </summary>
        private void LoadAloneEquipTips()
        {
            if (_aloneEquipTips == null)
            {
                var goEquipTips = ResourceMgr.Instantiate("Prefabs/UI/Culture/Item/EquipTips");
                var equipTips = new EquipTips();
                equipTips.InitGameObject(goEquipTips);
                _aloneEquipTips = equipTips;
                _aloneEquipTips.transform.SetParent(_tfAloneEquipTips);
                _aloneEquipTips.OnClickEvent = OnTipsClose;
                goEquipTips.transform.localScale = Vector3.one;
                goEquipTips.transform.localPosition = Vector3.zero;
            }

            _aloneEquipTips.RoleId = this.RoleId;
            _aloneEquipTips.FullInfo = this.FullInfo;
            _aloneEquipTips.IsEquipGrid = false;
            _aloneEquipTips.IsNoBtn = true;
            _tfAloneEquipTips.gameObject.SetActive(true);
            _tfWearEquipTips.gameObject.SetActive(false);
            _tfBagEquipTips.gameObject.SetActive(false);
            _tfItemTips.gameObject.SetActive(false);
            _aloneEquipTips.Refresh();
        }

        /// <summary>
        /// Shows the viewed piece and honours _bNoBtn. It leaves the wear holder untouched, so a
        /// comparison panel loaded just before stays visible. The child panel's Refresh result is
        /// returned as is.
        /// </summary>
        private int LoadBagEquipTips()
        {
            if (_bagEquipTips == null)
            {
                var goEquipTips = ResourceMgr.Instantiate("Prefabs/UI/Culture/Item/EquipTips");
                var equipTips = new EquipTips();
                equipTips.InitGameObject(goEquipTips);
                _bagEquipTips = equipTips;
                _bagEquipTips.transform.SetParent(_tfBagEquipTips);
                _bagEquipTips.OnClickEvent = OnTipsClose;
                goEquipTips.transform.localScale = Vector3.one;
                goEquipTips.transform.localPosition = Vector3.zero;
            }
            _bagEquipTips.RoleId = this.RoleId;
            _bagEquipTips.FullInfo = this.FullInfo;
            _bagEquipTips.IsEquipGrid = false;
            _bagEquipTips.IsNoBtn = _bNoBtn;
            _tfBagEquipTips.gameObject.SetActive(true);
            _tfItemTips.gameObject.SetActive(false);
            return _bagEquipTips.Refresh();
        }

        /// <summary>
        /// Used when opened from an equip grid: the viewed piece goes into the wear panel with
        /// IsEquipGrid true and buttons enabled.
        /// </summary>
        private int LoadWearedEquipTips()
        {
            if (_wearEquipTips == null)
            {
                var goEquipTips = ResourceMgr.Instantiate("Prefabs/UI/Culture/Item/EquipTips");
                var equipTips = new EquipTips();
                equipTips.InitGameObject(goEquipTips);
                _wearEquipTips = equipTips;
                _wearEquipTips.transform.SetParent(_tfWearEquipTips);
                _wearEquipTips.OnClickEvent = OnTipsClose;
                goEquipTips.transform.localScale = Vector3.one;
                goEquipTips.transform.localPosition = Vector3.zero;
            }
            _wearEquipTips.RoleId = this.RoleId;
            _wearEquipTips.FullInfo = this.FullInfo;
            _wearEquipTips.IsEquipGrid = true;
            _wearEquipTips.IsNoBtn = false;
            _tfWearEquipTips.gameObject.SetActive(true);
            _tfItemTips.gameObject.SetActive(false);
            return _wearEquipTips.Refresh();
        }

        /// <summary>
        /// Reuses the same _wearEquipTips instance as LoadWearedEquipTips to show the worn piece,
        /// with RoleId 0 and buttons off.
        /// </summary>
        private int LoadCompareEquipTips(Equip lcWearEquip)
        {
            if (_wearEquipTips == null)
            {
                var goEquipTips = ResourceMgr.Instantiate("Prefabs/UI/Culture/Item/EquipTips");
                var equipTips = new EquipTips();
                equipTips.InitGameObject(goEquipTips);
                _wearEquipTips = equipTips;
                _wearEquipTips.transform.SetParent(_tfWearEquipTips);
                _wearEquipTips.OnClickEvent = OnTipsClose;
                goEquipTips.transform.localScale = Vector3.one;
                goEquipTips.transform.localPosition = Vector3.zero;
            }
            _wearEquipTips.RoleId = 0;
            _wearEquipTips.FullInfo = lcWearEquip;
            _wearEquipTips.IsEquipGrid = true;
            _wearEquipTips.IsNoBtn = true;
            _tfWearEquipTips.gameObject.SetActive(true);
            _tfItemTips.gameObject.SetActive(false);
            return _wearEquipTips.Refresh();
        }

        private void Refresh()
        {
            if (FullInfo == null || FullInfo.ItemInfo == null || (FullInfo.ItemInfo.id == 0 && FullInfo.ItemInfo.data_id == 0))
                return;

            // Equipment classifies go through the equipment paths. _bEquipGrid takes priority over
            // _bAlone, and only when both are false does Refresh try to compare with a worn piece.
            if (Utils.IsEquipType(FullInfo.GetData().classify))
            {
                if (_bEquipGrid)
                {
                    LoadWearedEquipTips();
                    return;
                }
                else
                {
                    if (_bAlone)
                    {
                        LoadAloneEquipTips();
                        return;
                    }
                }

                ulong wearedId = 0;
                Equip equipInBag;
                // Classify 9 looks for the worn piece at the slot selected in an active amulet
                // panel. Other equipment uses the equipment panel and the GetCompareId fallback.
                if (FullInfo.GetEquipData().classify == 9) //饰品
                {
                    var amuletUI = Widget<AmuletPanelWidget>.GetWidget();
                    if (amuletUI != null && amuletUI.IsActive &&
                        EquipBarHash.IsValidAmuletPos(amuletUI.SelectWearPos))
                    {
                        // Takes the first EquipBar entry whose wear_pos matches the selected slot.
                        foreach (var item in Helper.MainRole.EquipBar.GetValues())
                        {
                            if (item.wear_pos == amuletUI.SelectWearPos)
                            {
                                wearedId = item.equip_id;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    var equipUI = Widget<EquipPanelWidget>.GetWidget();
                    var eqData = DataWrap.EquipHash.GetUnit(FullInfo.ItemInfo.data_id);
                    // The selected slot counts only if it is a valid non-amulet position and
                    // appears in this equipment's wear_part list, so a selected slot the piece
                    // cannot go into is ignored.
                    if (equipUI != null && equipUI.IsActive && EquipBarHash.IsValidEquipPosExcludeAmulet(equipUI.SelectWearPos)&&eqData!=null && eqData .wear_part.Contains(equipUI.SelectWearPos))
                    {
                        foreach (var item in Helper.MainRole.EquipBar.GetValues())
                        {
                            if (item.wear_pos == equipUI.SelectWearPos)
                            {
                                wearedId = item.equip_id;
                                break;
                            }
                        }
                    }
                }
                // Falls back to GetCompareId by data id when no slot selection gave a worn piece;
                // classify 9 has no fallback, so it is compared only through the amulet panel
                // selection.
                if (wearedId == 0&&FullInfo.GetEquipData().classify!=9)
                {
                    wearedId = Helper.MainRole.EquipBar.GetCompareId((ulong)FullInfo.ItemInfo.data_id);
                }
                equipInBag = Helper.MainRole.Equips.Get(wearedId, false);

                // A comparison appears only when a worn piece is found and it is not the same
                // instance being viewed. For example, viewing bag equipment 55 while the slot
                // holds 40 shows both panels, while viewing 40 itself shows only the bag panel.
                if (equipInBag != null && wearedId != FullInfo.ItemInfo.id)
                {
                    LoadCompareEquipTips(equipInBag);
                    LoadBagEquipTips();
                }
                else
                {
                    // Hides the wear holder so only the bag panel shows.
                    _tfWearEquipTips.gameObject.SetActive(false);
                    LoadBagEquipTips();
                }
            }
            else
                LoadItemTips();
        }


        /// <summary>
        /// Close callback given to every child panel; it destroys the whole popup, not just that
        /// panel.
        /// </summary>
        private void OnTipsClose()
        {
            DestroyMyself();
        }
    }
}
