/*
 * A placeholder behaviour whose Run always returns false, so the AFS_Idle state is reached only as
 * the selection fallback.
 */
namespace Lannono.UI.Fight
{
    public class AutoFightIdle : IAutoFight
    {
        public void OnDestroy()
        {
        }

        public bool Run()
        {
            return false;
        }

        public void Start(bool start)
        {
        }

        public AutoFight.AutoFightState State()
        {
            return AutoFight.AutoFightState.AFS_Idle;
        }
    }
    
}
