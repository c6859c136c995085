/*
 * Adventure push widget whose only behaviour is Awake caching the node under panel/item and hiding
 * it, so the node starts inactive.
 */
using UnityEngine;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.View;
using Lannono.UI.Story;
using Lannono.Proto.FM;
using Lannono.UI.Common;

namespace Lannono.UI.Playing.Instance
{
    public class InstanceAdventurePushWidget : Widget<InstanceAdventurePushWidget>
    {
        GameObject _pushItem;

        public override void Awake()
        {
            _pushItem = transform.Find("panel/item").gameObject;
            if(_pushItem != null)
            {
                _pushItem.SetActive(false);
            }
        }
    }
}
