/*
 * Displays one row of the chat list, laid out either as the player's own message or as someone
 * else's. Awake caches both layouts' head icons and hooks the name button. Init calls SetComponent
 * to choose the layout and bind its widgets, then fills either a voice-record button or the text,
 * and sizes the background. Update copies the text's height to the root while the root's height is
 * zero. Clicking another player's name opens a target menu for the sender.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.Logic.Social;
using Lannono.UI.Common;
using Lannono.UI.Scene;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.Proto.CS;

namespace Lannono.UI.Social.Chat
{
  public class ChatMainItem : CustomUI
  {
    GameObject _objSelf;
    GameObject _objOther;
    TextPic _txtContent;
    Text _txtName;
    Text _txtChannel;
    Image _imgContent;
    Image _imgChannel;
    Image _headIcon;
    Image _headIconSelf;
    Button _recordbtn;
    Text _txtRecordLength;

    UInt64 _sender;
    string _msg;
    private float _recordLength { get; set; }

    public override void Awake()
    {
        _objSelf = transform.Find("self").gameObject;
        _objOther = transform.Find("other").gameObject;

        _headIcon = Utils.FindComponent<Image>(_objOther.transform, "headicon");
        _headIconSelf = Utils.FindComponent<Image>(_objSelf.transform, "headicon");

        Utils.FindComponent<Button>(transform, "other/Text_name/Button").onClick.AddListener(OnNameClick);
    }
    public override void Update()
    {
        if (Utils.RectTransform(transform).sizeDelta.y == 0f)
        {
            Utils.RectTransform(transform).sizeDelta = new Vector2(Utils.RectTransform(transform).sizeDelta.x, _txtContent.rectTransform.sizeDelta.y);
        }
    }

    void SetComponent(ChatInfoItem item)
    {
      _objSelf.SetActive(item.Myself);
      _objOther.SetActive(!item.Myself);

      string strPath = item.Myself ? "self" : "other";
      // Each SetComponent call adds a TextPic to the chosen layout's text node. Link clicks in it
      // are sent as SOCIAL_CHAT_ITEM_HREF, which ChatItemHref handles.
      _txtContent = Utils.FindComponent<Transform>(transform, strPath + "/bg_content/Text_content").gameObject.AddComponent<TextPic>();
      _txtContent.InitTextPic(Color.white, 18, VerticalWrapMode.Truncate, "Prefabs/UI/Font/ScrollFont");

        _txtContent.onHrefClick = delegate (string str) {
            EvtDispatcher.Dispatch((int)AllEvents.SOCIAL_CHAT_ITEM_HREF, str);
        };
      Utils.FindComponent<Transform>(transform, strPath + "/bg_content/Text_content").gameObject.AddComponent<Outline>();

      _imgContent = Utils.FindComponent<Image>(transform, strPath + "/bg_content");
      _txtName = Utils.FindComponent<Text>(transform, strPath + "/Text_name");
      _txtChannel = Utils.FindComponent<Text>(transform, strPath + "/tag/Text_tag");
      _imgChannel = Utils.FindComponent<Image>(transform, strPath + "/tag");
      _recordbtn = Utils.FindComponent<Button>(transform, strPath + "/bg_content/btn_Record");
      _txtRecordLength = Utils.FindComponent<Text>(transform, strPath + "/bg_content/btn_Record/Text_length");

      _sender = item.Sender;

      // Other players with a nonzero sender get an icon built from their gender and class. Every
      // other case loads a race-and-gender sprite for the local player onto the self icon, and
      // does nothing if the class has no data.
      if (!item.Myself && _sender != 0)
      {
        _headIcon.sprite = Utils.GetRoleHeadIcon(item.gender, item.classes, true);
      }
      else
      {
        ClassesData data = Career.GetUnit(MainRole.RoleInfo.classes);
        if (data != null)
        {
          _headIconSelf.sprite = ResourceMgr.LoadSprite("Scene/Head/" + (RoleRace)data.race + "_" + (RoleGender)MainRole.RoleInfo.gender);
        }
      }
    }

    public void Init(ChatInfoItem item)
    {
      SetComponent(item);
      _msg = item.Msg;
      _recordLength = item.RecordLength;

        // A positive record length shows the record button with whole seconds, truncated: 3.7
        // shows as "3". Otherwise the channel tag sprite and the message text are filled in.
        if (_recordLength > 0.0f)
      {
        _txtName.text = item.Name;
        _txtChannel.text = Language.GetStr("ui_chattag_" + item.Type.ToString());

        _txtRecordLength.text = ((int)_recordLength).ToString();
        _recordbtn.gameObject.SetActive(true);
      }
      else
      {
        _imgChannel.sprite = ResourceMgr.LoadSprite("Social/Chat/chat_tag0" + (int)item.Type);

        _txtContent.text = _msg;
        _txtName.text = item.Name;
        _txtChannel.text = Language.GetStr("ui_chattag_" + item.Type.ToString());
        _txtContent.gameObject.SetActive(true);
      }

      // Example: a preferred width of 200 gives text 200 wide and a background of 220 by
      // preferredHeight+18. A preferred width of 400 leaves the text width alone and makes the
      // background 350 wide.
      if (_txtContent.preferredWidth < 330f)
      {
        _txtContent.rectTransform.sizeDelta = new Vector2(_txtContent.preferredWidth, _txtContent.rectTransform.sizeDelta.y);
        _imgContent.rectTransform.sizeDelta = new Vector2(_txtContent.preferredWidth + 20, _txtContent.preferredHeight + 18);
      }
      else
      {
        _imgContent.rectTransform.sizeDelta = new Vector2(350, _txtContent.preferredHeight + 18);
      }
    }

    void OnPlayRecordClick()
    {
    }
    void OnNameClick() {
        // A zero sender gets no menu.
        if (_sender!=0)
        {
            MenuListWidget<TargetHeadMenuList>.CreateMenuList<TargetHeadMenuList>().SetMenu(_sender);
        }
    }
  }
}
