namespace Lannono.Proto.CS
{
    /// <summary>
    /// Daily-goal answer the award widget refreshes on. Message ids come from MsgNo, the one numbering.
    /// </summary>
    public enum MQ2Task
    {
        C2SActiveAwardGetRes = MsgNo.QuestActiveAwardGetRes,
    }
}
