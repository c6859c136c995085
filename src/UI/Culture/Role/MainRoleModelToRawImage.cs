using Lannono.Base;
using Lannono.Proto.CS;
using Lannono.UI.Common;
using Lannono.View.Fight;
using UnityEngine;

namespace Lannono.UI.Culture.Role
{
	public class MainRoleModelToRawImage : ModelToRawImage
	{
		protected override Transform LoadModel(ulong roleID)
		{
			// Only the main role or an entity present in the scene is loaded; otherwise event
			// RoleOutOfRange is dispatched and no model is returned.
			if (SingletonBehaviour<View.Fight.Scene>.Instance.GetEntity(roleID) == null && roleID != Helper.MainRole.Id)
			{
				EvtDispatcher.Dispatch((int)Logic.EvtType.RoleOutOfRange, null, 0UL);
				return null;
			}
			return base.LoadModel(roleID);
		}
	}
}
