/*
 * Supplies the model shown in a dialog's raw image. The main role uses the base loader at half
 * scale, while any other id gets an empty StoryRole object bound to a DialogNPCModel carrying that
 * id.
 */
using UnityEngine;
using Lannono.UI.Common;
namespace Lannono.UI.Story {
public class ShowDialogRawImage : ModelToRawImage
{
	protected override Transform LoadModel(ulong roleID)
	{
        if (roleID == Helper.MainRole.Id)
        {
            var result = base.LoadModel(roleID);
            result.localScale = Vector3.one * 0.5f;
            return result;
        } else
        {
            var go = new GameObject("StoryRole");
            Transform tran = go.transform;
            DialogNPCModel model = new DialogNPCModel();
            model.SetGameObject(go);
            model.ID = roleID;
            return tran;
        }
	}
}
}
