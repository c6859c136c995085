using Lannono.Base;
using Lannono.Proto.CS;
using Lannono.UI.Common;
using Lannono.View.Fight;
using UnityEngine;

namespace Lannono.UI.Culture.Role
{
	// Token: 0x02000076 RID: 118
	public class MainRoleModelToRawImage : ModelToRawImage
	{
		// Token: 0x060003A6 RID: 934 RVA: 0x00014C8F File Offset: 0x00012E8F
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
