/*
 * One activity reward box. Init stores the required activity points and the reward items and
 * builds an Equip for the first item for the tips popup. ResetBox chooses icon, label and glow for
 * three cases: not enough points, claimable, already claimed. Clicking sends a claim request when
 * points suffice and otherwise shows the item tips. The box listens for the award-get response,
 * and OnRefresh redraws it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Logic.Culture;
using Lannono.Logic.Playing;
using Lannono.Logic.Target;
using Lannono.Net;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using Lannono.UI.Fight;
using Lannono.UI.Login;
using Lannono.UI.Scene;
using Lannono.View;
using Lannono.View.Fight;


namespace Lannono.UI.Playing.Instance
{
    public class DailyGoalsAwardWidget : Widget<DailyGoalsAwardWidget>
    {
        private Image _getImage;
        private Button _getBtn;
        private Text _activeNum;

        private Transform _light;
        private Image _bg;

        /// <summary>
        /// Activity points needed to open this box, taken from the award data's id.
        /// </summary>
        public int _activeCondition;
        public List<int> _itemID;

        /// <summary>
        /// Built once from the first reward item and shown by ShowTips.
        /// </summary>
        private Equip _equip;

        public override void Awake()
        {
            _getImage = Utils.FindComponent<Image>(transform, "getBtn");
            _getBtn = Utils.FindComponent<Button>(transform, "getBtn");
            _activeNum = Utils.FindComponent<Text>(transform, "getBtn/TextBG/Text");

            _light = transform.Find("light");
            _bg = Utils.FindComponent<Image>(transform, "getBtn/TextBG");

            _activeCondition = 0;
            _itemID = new List<int>();
        }

        public override void Start()
        {
            base.Start();

            _getBtn.onClick.AddListener(GetAward);
            // ResetBox reads _activeCondition, so Init is expected to have run before Start.
            ResetBox();
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            // The award-get response is the message this box registers for.
            registerCmds.AddRange(new List<int>
            {
                (int)Lannono.Proto.CS.MQ2Task.C2SActiveAwardGetRes
            });
        }

        protected override void OnRefresh()
        {
            ResetBox();
        }

        public void Init(Lannono.Proto.FM.QuestActiveAwardData questActiveAwardData)
        {
            // The award id doubles as its threshold: for id 60 the box becomes claimable once
            // CurActive reaches 60.
            _activeCondition = questActiveAwardData.id;
            // The item list must have at least one entry, since only the first is read below.
            _itemID = questActiveAwardData.items;
            //<<<<20190802>>>>目前只显示第一个物品
            int itemID = _itemID[0];
            ItemData itemData = DataMgr.Wrapper.ItemHash.GetUnit(itemID);
            // The equip is created only on the first Init with a known item; if ItemHash has no
            // entry, _equip stays null and is passed to BagTips as is.
            if(_equip == null && itemData != null)
            {
                _equip = new Equip();
                ItemInfo itemInfo = new ItemInfo();
                itemInfo.data_id = itemID;
                itemInfo.overlap_count = 1;
                _equip.ItemInfo = itemInfo;
            }
        }

        private void GetAward()
        {
            // Meeting the threshold sends the claim request; below it the click only opens the
            // reward's tips.
            if(Helper.MainRole.Quests.CurActive >= _activeCondition)
            {
                //发送请求领取消息
                Helper.MainRole.Quests.ActiveAwardGetReq(_activeCondition);
            }
            else
            {
                ShowTips();
            }

        }

        private void ShowTips()
        {
            Lannono.UI.Culture.Item.BagTips.Open(_equip, false, true, true);
        }

        public void ResetBox()
        {
            if(Helper.MainRole.Quests.CurActive >= _activeCondition)
            {
                // AwardIds holds uint values, so the threshold is cast before the lookup.
                if(Helper.MainRole.Quests.AwardIds.Contains((uint)_activeCondition))
                {
                    //已领取
                    _getImage.sprite = ResourceMgr.LoadSprite("Culture/Item/Icon/icon_item_209018-1");
                    _activeNum.text = Language.GetStr("ui_pray_open");
                    _bg.sprite = ResourceMgr.LoadSprite("Common/Button/anniu-2");
                    _light.gameObject.SetActive(false);
                }
                else
                {
                    //未领取
                    _getImage.sprite = ResourceMgr.LoadSprite("Culture/Item/Icon/icon_item_209018");

                    _activeNum.text = Language.GetStr("ui_pray_canOpen");
                    _bg.sprite = ResourceMgr.LoadSprite("Common/Button/anniu-1");

                    _light.gameObject.SetActive(true);
                }
            }
            else
            {
                //活跃点不够
                _getImage.sprite = ResourceMgr.LoadSprite("Culture/Item/Icon/icon_item_209018");
                // Below the threshold the label shows the points needed and the glow is off.
                _activeNum.text = _activeCondition.ToString();

                _light.gameObject.SetActive(false);
            }
        }
    }

}
