/*
 * Floating text placements: SelfFly 0, OtherFlyRight 1, OtherFlyLeft 2. Only the first is numbered
 * explicitly.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic;
using Lannono.Logic.Fight;
using Lannono.Proto;
using Unit = Lannono.Logic.Fight.Unit;
using UnityEngine;

namespace Lannono.View.Fight
{
	public enum FlyTextType
	{
		SelfFly = 0,//自己的飘血
        OtherFlyRight,//特效	//	偏右 
        OtherFlyLeft,
	}
}
