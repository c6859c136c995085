/*
 * Cell for one equip slot of a given role. RoleId and WearPos pick the role and the slot,
 * SetFullInfo reads the equipment by Id from that role, and an empty slot shows a placeholder icon
 * named after the slot. A click reports WearPos rather than the Id, then opens tips that treat the
 * item as worn for the main role, or as another role's item otherwise.
 */
using Lannono.Base;
using Lannono.Logic.Culture;
using Lannono.Proto.CS;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// 装备栏部件
    /// </summary>
    public class EquipBarWidget : BaseEquipBagGridWidget<EquipBarWidget>, IGrid
    {
        /// <summary>
        /// 角色id
        /// </summary>
        public ulong RoleId { get; set; }
        /// <summary>
        /// 穿戴位置
        /// </summary>
        public int WearPos { get; set; }

        /// <summary>
        /// 设置绑定
        /// </summary>
        protected override void SetBind()
        {
            // The bind mark is always hidden in the equip bar.
            if (_bind.gameObject.activeSelf)
                _bind.gameObject.SetActive(false);
        }

        /// <summary>
        /// 设置图标图片
        /// </summary>
        protected override void SetIconSprite()
        {
            //如果没装备
            if (GetFullInfo()?.EquipSpecInfo == null)
            {
                // The slot name is lowercased and stripped of "left", "right" and any trailing 1,
                // 2 or 3. A name of the form LeftRing2 would load the "ring" sprite, so both sides
                // and all numbered slots share one placeholder.
                string strPos = ((EquipWearPos)WearPos).ToString().ToLower()
                    .Replace("left", "").Replace("right", "").TrimEnd("123".ToCharArray());
                _icon.sprite = ResourceMgr.LoadSprite("Culture/Equip/EquipBar/" + strPos);
                if (!_icon.gameObject.activeSelf)
                    _icon.gameObject.SetActive(true);
            }
            //否则
            else
            {
                //设置图标图片
                base.SetIconSprite();
            }
        }

        /// <summary>
        /// 设置切换部件
        /// </summary>
        protected override void SetTog()
        {
            // Unlike other cells, even an empty slot stays toggleable.
            Tog.interactable = true;
        }
        /// <summary>
        /// 左侧单击
        /// </summary>
        protected override void OnClick()
        {
            //通知单击了网格
            OnClickGrid?.Invoke((ulong)WearPos);

            //显示提示
            ShowTips();
        }
        /// <summary>
        /// 显示提示
        /// </summary>
        protected override void ShowTips()
        {
            //没有物品
            if (Id == 0)
                return;

            //本角色
            if (Helper.MainRole.Id == RoleId)
            {
                //打开Tips装备部件
                BagTips.Open(GetFullInfo(), true, false, false);
            }
            //其它角色
            else
            {
                //打开Tips装备部件
                BagTips.Open(GetFullInfo(), false, false, true, RoleId);
            }
        }

        /// <summary>
        /// 设置完整信息
        /// </summary>
        protected override void SetFullInfo()
        {
            //获得角色
            Logic.Culture.Role role = RoleHash.Get(RoleId, false);
            // An unknown role leaves the cell with no item data.
            if (role != null)
                _full = role.Equips.Get(Id, false);
            else
                _full = null;
        }
    }
}
