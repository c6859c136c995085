/*
 * Empty widget type that gets only the base Widget behaviour for its own type.
 */
using UnityEngine;

namespace Lannono.UI.Login
{
	internal class RegisteLoginWidget : Base.Widget<RegisteLoginWidget>
	{
	}
}
