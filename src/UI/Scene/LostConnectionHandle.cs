/*
 * Responds to lost-connection, reconnect-result and logout events from EvtDispatcher, registered
 * in the constructor and removed in the finalizer. A lost connection shows a ReconnectWidget and
 * starts a coroutine on CSHotFixMain that waits _reconnectTime seconds before each socket
 * reconnect attempt. The first successful attempt sends the reconnect request; after
 * _reconnectMaxCount failures it falls back to a full relogin. The widget reference doubles as a
 * guard so that only one retry loop runs at a time, and a false reconnect result also triggers the
 * relogin.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Logic.Login;
using Lannono.Net;
using Lannono.UI.Base;
using Lannono.UI.Login;
using Lannono.UI.Target;
using UnityEngine;
using System.Collections;

namespace Lannono.UI.Scene
{
    public class LostConnectionHandle
    {
        ReconnectWidget _reconnectWidget;
        private bool _reconnectFailed;
        /// <summary>
        /// With 10 attempts and 3 seconds between them, the loop gives up after ten waits, about 30
        /// seconds.
        /// </summary>
        private int _reconnectMaxCount = 10;
        /// <summary>
        /// Seconds waited before the first attempt and between later attempts.
        /// </summary>
        private int _reconnectTime = 3;

        public LostConnectionHandle()
        {
            EvtDispatcher.Register((int)LogicWidgetEvt.EVT_LOSTCONNECTION, LostConnection);
            EvtDispatcher.Register((int)LogicModuleEvt.EVT_RECONNECT_SUCCESS, OnLoginReconnectSuccess);
            EvtDispatcher.Register((int)LogicModuleEvt.EVT_SERVERACCOUNT_LOGOUT, OnLogout);
        }

        ~LostConnectionHandle()
        {
            EvtDispatcher.Remove((int)LogicWidgetEvt.EVT_LOSTCONNECTION, LostConnection);
            EvtDispatcher.Remove((int)LogicModuleEvt.EVT_RECONNECT_SUCCESS, OnLoginReconnectSuccess);
            EvtDispatcher.Remove((int)LogicModuleEvt.EVT_SERVERACCOUNT_LOGOUT, OnLogout);
        }

        private void OnLoginReconnectSuccess(object obj)
        {
            // The payload is a bool success flag; false sends the player back to login.
            _reconnectFailed = !(bool)obj;
            if (_reconnectFailed)
            {
                Debug.LogError("需要重新登录");
                ReLogin();
            }
        }

        private void OnLogout(object obj)
        {
            Debug.LogError("收到注销命令");
        }


        /// <summary>
        /// Shared by a refused reconnect and an exhausted retry loop; the logout request is sent
        /// before the login and loading UI events go out.
        /// </summary>
        private void ReLogin()
        {
            UIRoot.CloseJoystick(true);
            Singleton<Lannono.Logic.Login.Login>.Instance.LogoutReq();
            EvtDispatcher.Dispatch((int)UILoginEvt.EVT_SHOW_BACK_LOGIN,null);
            EvtDispatcher.Dispatch((int)WidgetEvtDef.UILoading_OpenMainUI,"Login");
        }

        private void LostConnection(object obj)
        {
            TcpClient.State e = (TcpClient.State)obj;
            StartReConnect();
        }

        /// <summary>
        /// A non-null widget means a retry loop is already running, so repeated lost-connection
        /// events start nothing new.
        /// </summary>
        private void StartReConnect()
        {
            if(_reconnectWidget == null)
            {
                _reconnectWidget = Widget<ReconnectWidget>.Create();

                CSHotFixMain.Instance.StartCoroutine(ReConnect());
            }            
        }

        private IEnumerator ReConnect()
        {
            var breconnect = false;
            var count = 0;
            yield return new WaitForSeconds(_reconnectTime);
            while (!breconnect)
            {
                // Reconnect only reports whether the socket came back; the reconnect request is
                // sent separately afterwards.
                breconnect = Singleton<Lannono.Logic.Login.Login>.Instance.Reconnect();
                if (breconnect)
                {
                    Debug.LogError("sockt连接成功,发送重连协议");
                    Singleton<Lannono.Logic.Login.Login>.Instance.SendReconnect();
                    break;
                }

                // Pre-increment: with a maximum of 10, the tenth failure triggers relogin without
                // a further wait.
                if (++count >= _reconnectMaxCount)
                {
                    Debug.LogError("需要重新登录");
                    ReLogin();
                    break;
                }

                yield return new WaitForSeconds(_reconnectTime);
            }
            // Reached on both success and give-up; clearing the field lets a later disconnect
            // start a new loop.
            _reconnectWidget.DestroyWidget(true);
            _reconnectWidget = null;
        }
    }
}
