/*
 * Supplies ModelToRawImage with its model. LoadModel creates an empty "Model" object at the
 * origin, attaches a StoryRole whose model id is the given role id and which has no logic entity,
 * and returns its transform.
 */
using UnityEngine;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Story;

namespace Lannono.UI.Playing.Instance
{
	public class InstanceRawImage : ModelToRawImage
	{
		protected override Transform LoadModel (ulong roleID)
		{
			Transform trans = new GameObject ("Model").transform;
			trans.position = Vector3.zero;
			trans.rotation = Quaternion.Euler (0, 0, 0);
			StoryRole role = new StoryRole ();
			role.SetGameObject (trans.gameObject);
			role.ModelID = (int)roleID;
			role.SetLogicEntity (null);
			return trans;
		}
	}
}
