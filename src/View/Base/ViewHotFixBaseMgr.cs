/*
 * Holds the one lazily created HotFixBaseMgr used by view objects, so their Start, Update and
 * destruction are queued and run by this shared manager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;

namespace Lannono.View.Base
{
    public class ViewHotFixBaseMgr : HotFixBaseMgr
    {
        private static ViewHotFixBaseMgr _instance;
        public static ViewHotFixBaseMgr Instance { 
            
            get{
                if(_instance==null)
                {
                    _instance=new ViewHotFixBaseMgr();
                }
                return _instance;
            }
        }
        public ViewHotFixBaseMgr()
        {

        }
    }
}
