/*
 * Scrolls queued messages across a ticker strip, one at a time. Messages arrive as ChatInfoItem
 * payloads and are queued in _messages. The widget joins WidgetHotFixMgr's update list, and each
 * Update advances NewsTickerMove, which shows bg while the queue is non-empty. Each message is
 * set, placed at its start, moved left at _moveSpeed until it clears the strip, then dequeued.
 * _startPos marks that no message is running.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Social;
using Lannono.UI.Base;
using Lannono.UI.Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Scene
{
    public class NewsTickerWidget : Widget<NewsTickerWidget>
    {
        /// <summary>
        /// The x where the current message began its run; the leftward limit is measured from it.
        /// </summary>
        private float _curStartX;
        /// <summary>
        /// Scroll speed in canvas units per second, applied with Time.deltaTime.
        /// </summary>
        private float _moveSpeed;
        private RectTransform _bg;
        private TextPic _text;
        /// <summary>
        /// Resting position between messages. NewsTickerMove compares the text position with it
        /// exactly to tell that no message is moving yet.
        /// </summary>
        private Vector2 _startPos;
        private Vector2 _barrageStatrPos;

        private List<ChatInfoItem> _messages;
        private List<GameObject> _barrages;

        public override void Awake()
        {
            _barrages = new List<GameObject>();
            _curStartX = 0;
            _moveSpeed = 150;
            _bg = Utils.FindComponent<RectTransform>(this.transform, "bg");
            _bg.gameObject.SetActive(false);
            _text =  Utils.FindComponent<Transform>(this.transform, "bg/Text").gameObject.AddComponent<TextPic>();
            _text.InitTextPic(Color.white, 24, VerticalWrapMode.Truncate, "Prefabs/UI/Font/ScrollFont");
            // x is shifted by half the screen width that lies outside bg: a BaseScreenWidth of
            // 1280 and a bg width of 800 add 240. y lifts the text one line above where it was
            // placed.
            _startPos = new Vector2(_text.rectTransform.anchoredPosition.x + (Utils.BaseScreenWidth - Mathf.Abs(_bg.sizeDelta.x)) * 0.5f, 
                                        Mathf.Abs(_text.rectTransform.sizeDelta.y) + _text.rectTransform.anchoredPosition.y);
            _text.rectTransform.anchoredPosition = _startPos;
            _messages = new List<ChatInfoItem>();

            // Only event RefineFullScaleTip feeds the queue. The payload must be a ChatInfoItem, or the cast
            // throws.
            EvtDispatcher.Register((int)Logic.EvtType.RefineFullScaleTip, OnRefineFullScaleTip, 0);
            EvtDispatcher.Register(11353, OnChatBubbleOther, 0);
            WidgetHotFixMgr.Instance.AddToUpdate(this);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)Logic.EvtType.RefineFullScaleTip, OnRefineFullScaleTip, 0);
            EvtDispatcher.Remove(11353, OnChatBubbleOther, 0);
        }
        private void OnChatBubbleOther(object obj)
        {
        }
        private void OnRefineFullScaleTip(object obj)
        {
            // Appends to the end. NewsTickerMove always shows index 0, so messages run in arrival
            // order.
            _messages.Add((ChatInfoItem)obj);
        }
        private void NewsTickerMove()
        {
            if (_messages.Count > 0)
            {
                if (!_bg.gameObject.activeSelf)
                {
                    _bg.gameObject.SetActive(true);
                }
                if (_text.rectTransform.anchoredPosition == _startPos)
                {
                    // Phase one loads the head message: the name formatted by ui_scroll_namecolor,
                    // then the message text. Positioning waits for the next call.
                    if (string.IsNullOrEmpty(_text.text))
                    {
                        _text.text = string.Format(Language.GetStr("ui_scroll_namecolor"), _messages[0].Name) + "：" + _messages[0].Msg;
                    }
                    else
                    {
                        // Phase two moves the text half its width right and one line down, and
                        // stores that x. Example: _startPos (240, 30) and text size (400, 30) give
                        // (440, 0) and _curStartX 440.
                        _text.rectTransform.anchoredPosition = new Vector2(_startPos.x + Mathf.Abs(_text.rectTransform.sizeDelta.x) * 0.5f,
                            _startPos.y - Mathf.Abs(_text.rectTransform.sizeDelta.y));
                        _curStartX = _startPos.x + Mathf.Abs(_text.rectTransform.sizeDelta.x) * 0.5f;
                    }
                }
                else if (_text.rectTransform.anchoredPosition.x >
                    _curStartX - (Utils.BaseScreenWidth - Mathf.Abs(_bg.sizeDelta.x)) - _text.rectTransform.sizeDelta.x)
                {
                    // Phase three steps left each frame while x is above _curStartX minus the
                    // outside width minus the text width. In the example above the limit is 440 −
                    // 480 − 400 = −440.
                    _text.rectTransform.anchoredPosition = new Vector2(_text.rectTransform.anchoredPosition.x - _moveSpeed * Time.deltaTime, _text.rectTransform.anchoredPosition.y);
                }
                else
                {
                    // Phase four drops the finished message, clears the text and returns to
                    // _startPos, so the next message starts at phase one. bg hides once the queue
                    // is empty.
                    _messages.RemoveAt(0);
                    _text.text = null;
                    _text.rectTransform.anchoredPosition = _startPos;
                    if (_messages.Count <= 0)
                    {
                        _bg.gameObject.SetActive(false);
                    }
                }
            }
        }
        private void BarragesMove()
        {
            if (_barrages.Count > 0)
            {
                for (int i = 0; i < _barrages.Count; i++)
                {
                    if (_barrages[i].GetComponent<RectTransform>().anchoredPosition == _barrageStatrPos)
                    {
                        if (_barrages[i].GetComponent<TextPic>().rectTransform.sizeDelta != Vector2.zero)
                        {
                            var startY = UnityEngine.Random.Range(0f, Utils.BaseScreenHeight * 0.5f);
                            _barrages[i].GetComponent<RectTransform>().anchoredPosition =
                                new Vector2(0 + _barrages[i].GetComponent<RectTransform>().sizeDelta.x + (Utils.BaseScreenWidth - _barrages[i].GetComponent<RectTransform>().sizeDelta.x) * 0.5f,startY);
                        }
                    }
                    else if(_barrages[i].GetComponent<RectTransform>().anchoredPosition.x >
                        0 - (_barrages[i].GetComponent<RectTransform>().sizeDelta.x + (Utils.BaseScreenWidth - _barrages[i].GetComponent<RectTransform>().sizeDelta.x) * 0.5f))
                    {
                        _barrages[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(_barrages[i].GetComponent<RectTransform>().anchoredPosition.x - _moveSpeed * Time.deltaTime, _barrages[i].GetComponent<RectTransform>().anchoredPosition.y);
                    }
                    else
                    {
                        Destroy(_barrages[i]);
                        _barrages.Remove(_barrages[i]);
                    }
                }
            }
        }
        public override void Update()
        {
            // Whenever this widget's height is 0, it takes the text's height so the strip has a
            // size.
            if (Utils.RectTransform(transform).sizeDelta.y == 0)
            { 
                Utils.RectTransform(transform).sizeDelta = new Vector2(Utils.RectTransform(transform).sizeDelta.x, _text.rectTransform.sizeDelta.y);
            }
            NewsTickerMove();
        }
    }
}
