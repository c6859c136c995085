/*
 * Holds shared references to the network channel, main role, timer heap and UI root. Each is null
 * until its Add method runs, and any later call overwrites it. Language passes string lookups
 * through to the data layer's Language table.
 */
using Lannono.Base;
using Lannono.Logic.Culture;
using Lannono.Net;
using UnityEngine;

/// <summary>
/// 一些引用外部非Net包类型的静态帮助接口
/// </summary>
public static class Helper
{

	public static Channel Channel { get; private set; }
    public static MainRole MainRole { get; private set; }
    public static TimerHeap TimerHeap { get; private set; }

    public static Transform UIRoot { get; private set; }

    public static void AddChannel(Channel channel)
    {
        Channel = channel;
    }

    public static void AddTimerHeap(TimerHeap timerHeap)
    {
        TimerHeap = timerHeap;
    }

    public static void AddMainRole(MainRole mainRole)
    {
        MainRole = mainRole;
    }

    public static void AddUIRoot(Transform uiRoot)
    {
        UIRoot = uiRoot;
    }

    /// <summary>
    /// The Language table, for callers that reach it through Helper.
    /// </summary>
    public static class Language
    {
        public static string GetStr(string key)
        {
            return Lannono.DataMgr.Wrapper.Language.GetStr(key);
        }
    }

}
