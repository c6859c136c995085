namespace Lannono.UI.Culture.Equip
{
    /// <summary>
    /// The type argument of PromptBoxMgr.Open: 0 reuses the one shared box, 1 stacks boxes up to
    /// PromptBoxMgr._IMaxBoxNum.
    /// </summary>
    public static class PromptBoxType
    {
        public const int Notify = 0;
        public const int Prompt = 1;
        public const int TOP = 1;
    }
}
