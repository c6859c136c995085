/*
 * Three phases in declared order: APF_Start 0, APF_Fighting 1, APF_Stop 2.
 */
using UnityEngine;
using Lannono.Base;
using Lannono.View;
using Lannono.Logic;
using Lannono.Proto;
using Lannono.DataMgr;

namespace Lannono.UI.Playing.Instance
{
	public enum AutoPlayFight
	{
		APF_Start,
		APF_Fighting,
		APF_Stop,
	}
}
