namespace Lannono.View
{
    /// <summary>
    /// State names of the unit animator controllers, as Animator.Play and IsName take them.
    /// </summary>
    public static class AnimatorName
    {
        public const string Idle = "Idle";
        public const string Run = "Run";
        public const string FightIdle = "FightIdle";
        public const string FightRun = "FightRun";
        public const string ShowIdle = "ShowIdle";
        public const string Jump = "Jump";
        public const string Die = "Die";
    }
}
