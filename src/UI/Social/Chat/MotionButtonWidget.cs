/*
 * Shows a grid panel of emote buttons. Awake reparents the panel under ButtonWidget, where other
 * code looks it up by clone name. It then sets up a ScrollViewEX over the content and records the
 * background's world position. Init registers one cell factory per MotionButtonData entry, then
 * empty padding cells. Last, it moves the background for the collapsed state or restores the
 * recorded position. Tapping the mask destroys the panel.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Scene;
using DG.Tweening;
using Lannono.Proto.CS;

namespace Lannono.UI.Social.Chat
{
    public class MotionButtonWidget : Widget<MotionButtonWidget>
    {
        protected Transform _content;    //物品内容
        protected RectTransform _tfScrollView;    //滚动面板
        protected ScrollViewEX _scrollViewEX;    // 通用滚动面板

        private Button _mask;
        private Transform _bg;
        private Vector3 _bgPos;

        public override void Awake()
        {
            ButtonWidget buttonWidget = Widget<ButtonWidget>.GetWidget();
            if (buttonWidget!=null)
            {
                Utils.SetParent(buttonWidget.transform,this.transform );
            }
            Utils.ResetRectTransform(this);
            _mask = Utils.FindComponent<Button>(transform, "mask");
            _mask.onClick.AddListener(OoClose);
            _content = transform.Find("bg/ScrollView/Content");
            _tfScrollView = transform.Find("bg/ScrollView") as RectTransform;
            _scrollViewEX = _tfScrollView.gameObject.AddComponent<ScrollViewEX>();
            _scrollViewEX.Init(_content as RectTransform, 4, 4, WidgetHotFixMgr.Instance.Destroy);
            _bg = transform.Find("bg");
            // Recorded before any move, so Init(true) can later put the background back after a
            // collapsed layout.
            _bgPos = _bg.position;
        }


        private void OoClose()
        {
            GameObject.Destroy(gameObject);
        }

        public void Init(bool isFlex)
        {
            var motionDatas = MotionButtonData.GetUnits();
            // Padding cells come after the real entries, in the positions that follow them.
            int freeGridsNum = GetFreeGridsNum(motionDatas.Count);
            int position = 0;
            foreach (var motionData in motionDatas)
            {
                SetId(position++, motionData.id);
            }

            for (int i = 0; i < freeGridsNum; i++)
            {
                SetId(position++, 0);
            }
            if (!isFlex)
                _bg.DOLocalMoveY(-193, 0);
            else
                _bg.position = _bgPos;
        }

        private int GetFreeGridsNum(int nFillNum)
        {
            // Worked values: 10 entries gives 6 padding cells (16 total), 16 gives 0, 18 gives 4 -
            // 2 + 4 = 6 (24 total) and 20 gives 4 - 0 + 4 = 8 (28 total).
            if (nFillNum > 16)
            {
                return 4 - (nFillNum) % 4 + 4;

            }
            else
            {
                return 16 - nFillNum;
            }
        }

        private void SetId(int nPos, int uId)
        {
            // Registers a closure for this position rather than building the cell right away. The
            // closure instantiates the MotionButton prefab, parents it to the content and returns
            // the item.
            _scrollViewEX.InitCallBack(nPos, () =>
            {
                MotionButtonItem item = new MotionButtonItem();
                item.InitGameObject(ResourceMgr.Instantiate("Prefabs/UI/Social/Chat/MotionButton"));
                Utils.SetParent(_content, item.transform);
                // An empty cell (id 0) shows no emote.
                if (uId != 0)
                    item.Init(uId);
                return item;
            });
        }
    }


}
