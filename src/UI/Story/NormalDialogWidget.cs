/*
 * A countdown dialog that waits 5 seconds, starting its timer at that full wait.
 */
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lannono.UI.Story {
public class NormalDialogWidget : CountdownDialogWidget<NormalDialogWidget>
{
	public override void Awake()
	{
		base.Awake();
		_dialogWaitTime = 5f;
		_timer = _dialogWaitTime;
 	}
}
}
