/*
 * Gives each hot-fix type one shared instance bound to a GameObject named after the type's full
 * name. An active object with that name is reused; otherwise a new one is created.
 */
using UnityEngine;

namespace Lannono.Base
{
    public class SingletonBehaviour <T>:HotFixBase where T : HotFixBase, new()
    {
        protected static T instance;
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject o = GameObject.Find(typeof(T).ToString());
                    if (o == null)
                    {
                        o = new GameObject(typeof(T).ToString());
                    }
                    instance = new T();
                    instance.InitGameObject(o);
                }
                return instance;
            }
        }
    }
}
