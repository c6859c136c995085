using EvtType = Lannono.Logic.EvtType;

namespace Lannono.Logic.Login
{
    /// <summary>
    /// Connection events heard by the lost-connection handler, taken from the EvtType ids the login
    /// logic raises; the logout nothing raises has an own value.
    /// </summary>
    public enum LogicModuleEvt
    {
        EVT_RECONNECT_SUCCESS = (int)EvtType.LoginReconnectSuccess,
        EVT_SERVERACCOUNT_LOGOUT = 22700,
    }

    public enum LogicWidgetEvt
    {
        EVT_LOSTCONNECTION = (int)EvtType.TcpClientError,
    }
}
