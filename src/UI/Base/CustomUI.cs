using Lannono;
using Lannono.Base;
using Lannono.View;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
namespace Lannono.UI.Base
{
	public class CustomUI : UIMonoBehaviour
	{
		/// <summary>
		/// An empty path builds the prefab path from the namespace without the root name, e.g.
		/// Lannono.UI.Common.Foo gives Prefabs/UI/Common/Foo.
		/// </summary>
		public static T Create<T>(string path = "") where T : CustomUI, new()
		{
			GameObject gameObject;
			if (path == "")
			{
				Type type = typeof(T);
				string str = type.Namespace.Replace("Lannono", "");
				str = str.Replace(".", "/");
				path = "Prefabs" + str + "/" + type.Name;
			}
			else
			{
				path = "Prefabs/UI/" + path;
			}
			gameObject = ResourceMgr.Instantiate(path);
			T t = Activator.CreateInstance<T>();
			t.SetGameObject(gameObject);
			t.OnEnable();
			return t;
		}
		public virtual void Close()
		{
			if (base.gameObject == null)
			{
				WidgetHotFixMgr.Instance.Destroy(this);
			}
			else
			{
				WidgetHotFixMgr.Instance.Destroy(base.gameObject);
			}
		}
	}
}
