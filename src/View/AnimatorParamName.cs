namespace Lannono.View
{
    /// <summary>
    /// Bool parameters of the unit animator controllers.
    /// </summary>
    public static class AnimatorParamName
    {
        public const string IsMoving = "IsMoving";
        public const string IsFighting = "IsFighting";
    }
}
