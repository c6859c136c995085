/*
 * Widget whose Awake only calls Utils.IsTopCanvasWidget on its transform.
 */
using UnityEngine;
using Lannono.UI.Base;

namespace Lannono.UI.Login
{
	internal class ReconnectWidget : Widget<ReconnectWidget>
	{
       	public override void Awake()
		{
			Utils.IsTopCanvasWidget(transform);
		}
	}
}
