/*
 * Gives each class T one shared instance, created with its parameterless constructor on first
 * access, with no locking.
 */
using UnityEngine;

namespace Lannono.Base
{
    public class Singleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }
    }
}
