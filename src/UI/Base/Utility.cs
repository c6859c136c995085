/*
 * Canvas layers and tab indices. Middle is 0 and so is the default layer, and TabIdx runs from 0
 * to 9 with Max as 10.
 */
using Lannono.Base;
using Lannono.View;
using Lannono.Proto;
using Lannono.DataMgr;
using Lannono.Logic;
using UnityEngine;
using Lannono.UI.Trade;

namespace Lannono.UI.Base
{
	public enum CanvasLevel
	{
		Middle = 0,
		Top = 1,
		Bottom = 2,
		Effect = 3,
	}

	public enum TabIdx
	{
		First = 0,
		Second = 1,
		Third = 2,
		Four = 3,
		Five = 4,
		Six = 5,
		Seven = 6,
		Eight = 7,
		Ninth = 8,
		Tenth = 9,
		Max = 10,
	}
}
