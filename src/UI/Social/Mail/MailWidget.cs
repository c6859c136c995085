/*
 * Mail window with a list of mails and a detail view of the selected one. ShowMailItem rebuilds
 * one toggle row per entry in MailMgr's MailInfos and shows the mail at _curIndex through
 * ShowMailContent. That method fills in the sender, title, body, date and attachment grids, marks
 * the mail read, and sets the action button to fetch or delete. _curIndex, _curItem and _curInfo
 * hold the selection shared by these methods. The attachment-fetch response, registered in Awake
 * and removed in OnDestroy, rebuilds the list and shows a prompt when it carries false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.View;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.Logic.Social;
using Lannono.Logic.Culture;
using Lannono.UI.Common;
using Utils = Lannono.UI.Base.Utils;

namespace Lannono.UI.Social.Mail
{
    public class MailWidget : Widget<MailWidget>
    {
        private Button _allAccept;
        private Button _allDelete;
        private ScrollRect _scrollRect;
        private Transform _listContent;
        private GameObject _mailEmpty;
        private GameObject _list;
        private GameObject _detial;
        private Text _name;
        private Text _title;
        private Text _textContent;
        private Text _date;
        private Transform _rewardContent;
        private Button _accept;

        /// <summary>
        /// Selection state. _curIndex leads, because ShowMailContent re-reads _curItem and _curInfo
        /// from _mails[_curIndex].
        /// </summary>
        private MailInfo _curInfo;
        private MailItem _curItem;
        private int _curIndex;
        /// <summary>
        /// Set by ShowMailContent: true when the current mail has attachments left to fetch, which
        /// makes the action button fetch instead of delete.
        /// </summary>
        private bool _isAccept;

        /// <summary>
        /// Rows in MailInfos enumeration order; _curIndex indexes this list.
        /// </summary>
        private List<MailItem> _mails = new List<MailItem>();
        /// <summary>
        /// Reward grids of the mail now shown, destroyed each time the content changes.
        /// </summary>
        private List<MailGridWidget> _mailGrids = new List<MailGridWidget>();

        public override void Awake()
        {
            _scrollRect = Utils.FindComponent<ScrollRect>(transform, "bg_list/ScrollView");
            _listContent = Utils.FindComponent<Transform>(transform, "bg_list/ScrollView/Content");
            _allAccept = Utils.FindComponent<Button>(transform, "bg_list/btn_accept");
            Utils.FindComponent<Text>(_allAccept.transform, "Text").text = Language.GetStr("ui_mail_allpick");
            _allDelete = Utils.FindComponent<Button>(transform, "bg_list/btn_delete");
            Utils.FindComponent<Text>(_allDelete.transform, "Text").text = Language.GetStr("ui_mail_alldelete");
            _name = Utils.FindComponent<Text>(transform, "bg_detial/Text_name/Text_value");
            _title = Utils.FindComponent<Text>(transform, "bg_detial/Text_title/Text_value");
            _textContent = Utils.FindComponent<Text>(transform, "bg_detial/bg_content/ScrollView/Content");
            _rewardContent = Utils.FindComponent<Transform>(transform, "bg_detial/reaward/ScrollView/Content");
            _date = Utils.FindComponent<Text>(transform, "bg_detial/bg_content/Text_date");
            _accept = Utils.FindComponent<Button>(transform, "bg_detial/btn_accept");
            Utils.FindComponent<Text>(_accept.transform, "Text").text = Language.GetStr("ui_mail_accept");
            _mailEmpty = Utils.FindComponent<Transform>(transform, "MailEmpty").gameObject;
            _list = Utils.FindComponent<Transform>(transform, "bg_list").gameObject;
            _detial = Utils.FindComponent<Transform>(transform, "bg_detial").gameObject;

            // The same handler is removed in OnDestroy, so the dispatcher does not keep calling a
            // destroyed widget.
            EvtDispatcher.Register((int)ClientToServerCmd.MAIL_ATTACHT_FETCHRES, MailAttachFetchRes);
        }

        private void MailAttachFetchRes(object obj)
        {
            // The response payload is a bool. The list is rebuilt first, then false shows a
            // localized prompt.
            bool flag = (bool)obj;
            ShowMailItem();
            if (!flag)
            {
                PromptBoxMgr.Open(Language.GetStr("ui_mail_bga_full"),1);
            }
        }

        public override void Start()
        {
            base.Start();
            _allAccept.onClick.AddListener(AcceptAllClicked);
            _allDelete.onClick.AddListener(DeleteAllClicked);
            _accept.onClick.AddListener(AcceptBtnClicked);

            // The first build happens in Start, after the button listeners are attached.
            ShowMailItem();
        }

        private void ShowMailItem()
        {
            // Old rows are destroyed before the rebuild, so there are never two rows for one mail.
            foreach (var item in _mails)
            {
                UnityEngine.Object.Destroy(item.gameObject);
            }
            _mails.Clear();

            if (Singleton<MailMgr>.Instance.MailInfos.Count != 0)
            {
                _mailEmpty.SetActive(false);
                _list.SetActive(true);
                _detial.SetActive(true);
                // Entries are read through .Value, so MailInfos is a key/value collection, and
                // rows follow its enumeration order.
                foreach (var tempInfo in Singleton<MailMgr>.Instance.MailInfos)
                {
                    var tempItem = new MailItem();
                    tempItem.InitGameObject(ResourceMgr.Instantiate("Prefabs/UI/Social/Mail/MailListItem"));
                    tempItem.Init(tempInfo.Value);
                    _mails.Add(tempItem);
                    tempItem.gameObject.SetActive(true);
                    Utils.SetParent(_listContent, tempItem.transform);
                    Toggle toggle = tempItem.gameObject.GetComponent<Toggle>();
                    toggle.group = _listContent.GetComponent<ToggleGroup>();
                    // Each listener keeps its own row and info, so turning a row on selects
                    // exactly that mail.
                    toggle.onValueChanged.AddListener((bool isOn) =>
                    {
                        if (isOn)
                        {
                            OnTabChanged(tempItem, tempInfo.Value);
                        }
                    });

                    // Scale and position are reset after parenting so each row sits at the list's
                    // layout values.
                    tempItem.transform.localScale = Vector3.one;
                    tempItem.transform.localPosition = Vector3.zero;
                }

                // Content is shown for _mails[_curIndex], not this row. An index past the new row
                // count goes back to the first row.
                _curItem = _mails[0];
                if (_curIndex >= _mails.Count)
                    _curIndex = 0;
                // ShowMailContent turns the chosen row's toggle on, which can fire OnTabChanged.
                // That handler reads _curItem, which is why _curItem was pointed at a live row
                // first.
                ShowMailContent();
            }
            else
            {
                // With no mails the list and detail views hide and only the empty view shows;
                // _curIndex is kept.
                _list.SetActive(false);
                _detial.SetActive(false);
                _mailEmpty.SetActive(true);
            }
        }

        private void AcceptAllClicked()
        {
            // Passes 0 as the mail id for the fetch-all request.
            Singleton<MailMgr>.Instance.MailAttachFetchReq(0);
        }

        private void DeleteAllClicked()
        {
            // After the fetch request, deletes each mail whose attachment state is NOT_EXIST or
            // whose items, equips and generals add up to 0. A mail holding 2 items and in another
            // attachment state is kept. The check uses each row's data as it was before any fetch
            // response.
            AcceptAllClicked();
            foreach (var item in _mails)
            {
                if (item._mailInfo.attach_state == (int)MailAttachState.NOT_EXIST||
                    item._mailInfo.items.Count + item._mailInfo.equips.Count+item._mailInfo.generals.Count==0)
                {
                    Singleton<MailMgr>.Instance.MailDeleteNtf(item._mailInfo.id);
                }
            }
            OnRefresh();
        }

        private void AcceptBtnClicked()
        {
            // _isAccept comes from the last ShowMailContent, so the button acts on the mail now
            // shown.
            if (_isAccept)
            {
                Singleton<MailMgr>.Instance.MailAttachFetchReq(_curInfo.id);
            }
            else
            {
                if (_curItem != null)
                {
                    Singleton<MailMgr>.Instance.MailDeleteNtf(_curInfo.id);
                    // The next selection is taken from the deleted row's index. With 5 rows,
                    // deleting index 2 keeps _curIndex at 2 (4 > 2), and deleting index 4 resets
                    // it to 0 (4 > 4 is false).
                    int index = _mails.IndexOf(_curItem);
                    if (_mails.Count - 1 > index)
                        _curIndex = index;
                    else
                        _curIndex = 0;
                    // The scroll position is set from the old rows, before ShowMailItem destroys
                    // and rebuilds them.
                    SetItemPosition();
                    ShowMailItem();
                }
            }
        }

        private void OnTabChanged(MailItem mail, MailInfo info)
        {
            // Shows the "nochoose" image on the row being left and hides it on the newly chosen
            // row.
            Utils.FindComponent<Image>(_curItem.transform, "nochoose").gameObject.SetActive(true);
            Utils.FindComponent<Image>(mail.transform, "nochoose").gameObject.SetActive(false);

            _curInfo = info;
            _curItem = mail;
            // Only the index matters from here; ShowMailContent re-reads the row and info from it.
            _curIndex = _mails.IndexOf(_curItem);
            ShowMailContent();
        }

        private void ShowMailContent()
        {
            _curItem = _mails[_curIndex];
            _curInfo = _curItem._mailInfo;
            _curItem.transform.GetComponent<Toggle>().isOn = true;
            _listContent.gameObject.SetActive(false);
            _listContent.gameObject.SetActive(true);

            // Mail types other than SYSTEM and ROLE leave the name, title and body texts as they
            // were.
            switch ((MailType)_curInfo.type)
            {
                case MailType.SYSTEM:
                    {
                        SystemMail();
                    }
                    break;

                case MailType.ROLE:
                    {
                        RoleMail();
                    }
                    break;
            }
            DateTime d = Lannono.View.Base.Utils.UnixTimestampToDateTime((long)_curInfo.time);
            // Built as year-month-day without zero padding, so single-digit months and days print
            // as one digit.
            _date.text = d.Year.ToString() + "-" + d.Month.ToString() + "-" + d.Day.ToString();

            // The previous mail's grids are destroyed before this mail's attachments are added.
            foreach (var item in _mailGrids)
            {
                item.DestroyWidget(true);
            }
            _mailGrids.Clear();

            // Attachments show only when the state is not NOT_EXIST, in this order: items, then
            // generals, then equips.
            if (_curInfo.attach_state != (int)MailAttachState.NOT_EXIST)
            {
                for (int i = 0; i < _curInfo.items.Count; i++)
                {
                    var grid = Widget<MailGridWidget>.Create("Culture/Item/BagGridWidget");
                    Utils.SetParent(_rewardContent, grid.transform);
                    var item = Item.Create(_curInfo.items[i]);
                    // The as cast gives null for items that are not an Equip, so such grids carry
                    // no Equip.
                    grid.Equip = item as Equip;
                    grid.Id = (ulong)_curInfo.items[i].data_id;
                    grid.Count = _curInfo.items[i].overlap_count;
                    _mailGrids.Add(grid);
                }

                for (int i = 0; i < _curInfo.generals.Count; i++)
                {
                    var grid = Widget<MailGridWidget>.Create("Culture/Item/BagGridWidget");
                    Utils.SetParent(_rewardContent, grid.transform);
                    ulong id = 0;
                    // MERIT and FORCE map to fixed ids; CULTURE and every other type use the
                    // entry's param as the id.
                    switch ((GenralType)_curInfo.generals[i].type)
                    {
                        case GenralType.MERIT:
                            {
                                id = 99;
                                break;
                            }
                        case GenralType.CULTURE:
                            {
                                id = (ulong)_curInfo.generals[i].param;
                                break;
                            }
                        case GenralType.FORCE:
                            {
                                id = 5;
                                break;
                            }
                        default:
                            {
                                id = (ulong)_curInfo.generals[i].param;
                                break;
                            }
                    }
                    grid.Id = id;
                    grid.Count = _curInfo.generals[i].val;
                    _mailGrids.Add(grid);
                }

                for (int i = 0; i < _curInfo.equips.Count; i++)
                {
                    var grid = Widget<MailGridWidget>.Create("Culture/Item/BagGridWidget");
                    Utils.SetParent(_rewardContent, grid.transform);
                    var item = Equip.Create(_curInfo.equips[i]);
                    grid.Equip = item;
                    grid.Id = (ulong)_curInfo.equips[i].item_info.data_id;
                    grid.Count = _curInfo.equips[i].item_info.overlap_count;
                    _mailGrids.Add(grid);
                }
            }
            // The mail is marked read each time it is shown, then its row updates its look.
            Singleton<MailMgr>.Instance.MailReadNtf(_curInfo);
            _curItem.SetMailState();
            // Fetch only when at least one attachment list is non-empty and the state is not
            // NOT_EXIST; otherwise the button deletes, and its label changes to match.
            if ((_curInfo.items.Count > 0 || _curInfo.generals.Count > 0 || _curInfo.equips.Count > 0) && _curInfo.attach_state != (int)MailAttachState.NOT_EXIST)
            {
                _isAccept = true;
                _accept.transform.GetComponentInChildren<Text>().text = "提  取";
            }
            else
            {
                _isAccept = false;
                _accept.transform.GetComponentInChildren<Text>().text = "删  除";
            }
        }

        private void SystemMail()
        {
            // A non-zero sender_id on a system mail is the MailContentHash key for its localized
            // name, title and body.
            if (_curInfo.sender_id != 0)
            {
                var mailContent = MailContentHash.GetUnit((int)_curInfo.sender_id);
                _name.text = Language.GetStr(mailContent.nickname);
                _title.text = Language.GetStr(mailContent.title);
                _textContent.text = Language.GetStr(mailContent.content);
            }
            else
            {
                _name.text = string.Empty;
                _title.text = Language.GetStr(_curInfo.title);
                // With no sender, content is "key,arg": "keyA,100" becomes Format(GetStr("keyA"),
                // "100"). A string without a comma is just looked up, and pieces after the second
                // are ignored.
                string[] str = _curInfo.content.Split(',');
                if (str.Length > 1)
                {
                    _textContent.text = string.Format(Language.GetStr(str[0]), str[1]);
                }
                else
                {
                    _textContent.text = Language.GetStr(str[0]);
                }
            }
        }

        private void RoleMail()
        {
            var socialInfo = SocialInfoHash.SocialInfo(_curInfo.sender_id);

            // The name is blanked first, so a sender with no cached social info shows no name, not
            // the previous mail's.
            _name.text = string.Empty;
            if (socialInfo != null)
            {
                _name.text = socialInfo.name;
            }

            _title.text = Language.GetStr(_curInfo.title);
            _textContent.text = Language.GetStr(_curInfo.content);
        }

        private void SetItemPosition()
        {
            // Scrolls only when the content's y minus 266.4 falls outside the range from
            // (_curIndex - 4) row heights to _curIndex row heights. Row height is taken from the
            // first row.
            if (_listContent.localPosition.y - 266.4f > _curIndex * Utils.RectTransform(_mails[0])
                .rect.height ||
                _listContent.localPosition.y - 266.4f < (_curIndex - 4) * Utils.RectTransform(_mails[0])
                    .rect.height)
            {
                // Example: row height 100, content 1000, view 400 and _curIndex 3 give 1 - 300 /
                // 600 = 0.5.
                _scrollRect.verticalNormalizedPosition =
                    1.0f - _curIndex * Utils.RectTransform(_mails[0]).rect.height /
                    (Utils.RectTransform(_listContent).rect.height - Utils.RectTransform(_scrollRect).rect.height);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)ClientToServerCmd.MAIL_ATTACHT_FETCHRES, MailAttachFetchRes);
            // The lists are only emptied here; the row and grid objects are not destroyed in this
            // method.
            _mailGrids.Clear();
            _mails.Clear();
        }
    }
}
