/*
 * Base for view behaviours: it passes a game object to InitGameObject and exposes the main role
 * and a channel. The channel falls back to the role channel while none is assigned, so assigning
 * null restores the fallback. Sink, Rise and SetChild are empty hooks for subclasses.
 */
using Lannono.Base;
using Lannono.Logic.Culture;
using Lannono.Net;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Lannono.View
{
    public class MonoBehaviourEx : HotFixBase
    {
        public static int order = 0;
        public virtual void SetGameObject(GameObject go)
        {
            InitGameObject(go);
        }

        public MainRole MainRole
        {
            get
            {
                return RoleHash.MainRole;
            }
        }

        private Channel _channel;
        public Channel Channel
        {
            get
            {
                if (_channel != null)
                {
                    return _channel;
                }
                return RoleHash.Channel;
            }
            set
            {
                _channel = value;
            }
        }

        //覆盖控制的GameObject从堆栈中移除
        public virtual void Sink()
        {
        }
        //覆盖控制的GameObject重新回到堆栈顶部
        public virtual void Rise()
        {
        }
        //使用状态
        public bool BeUsed { set; get; }

        public string ArtPath { get;  set; }
        //设置ParentTrans
        public virtual void SetChild(Transform p, Transform c)
        {

        }
    }
}
