namespace Keysight.KtMSwitch
{
    /// <summary>
    /// Root of the driver, with one property for each switch subsystem.
    /// </summary>
    public interface IKtMSwitch
    {
        IKtMSwitchSystem System { get; }
        IKtMSwitchChannelCollection Channels { get; }
        IKtMSwitchRoute Route { get; }
        IKtMSwitchTempatureStability TempatureStability { get; }
    }
}
