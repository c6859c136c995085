/*
 * Hooks the object's Button so each click passes the captured playing data to the action. Calling
 * it twice on one object adds two listeners.
 */
using Lannono.Base;
using Lannono.UI.Common;
using Lannono.Proto.FM;
using UnityEngine;
using UnityEngine.UI;
using System;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.Proto.Com;

namespace Lannono.UI.Playing.Instance
{
	public class InstanceTower
	{
        public void InitTower(PlayingData playingData, GameObject gameObject, Action<PlayingData> action)
        {
            gameObject.GetComponent<Button>().onClick.AddListener(delegate {
                action(playingData);
            });
        }
    }
}
