namespace Lannono.UI
{
    /// <summary>
    /// Event ids raised by the role model and the upgrade panel; nothing hears them, so they have
    /// own values.
    /// </summary>
    public enum UIEvent
    {
        OnModelCreateFinish = 23000,
        EquipUpgradeSucess = 23001,
    }
}
