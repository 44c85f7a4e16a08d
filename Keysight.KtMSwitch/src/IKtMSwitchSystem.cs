namespace Keysight.KtMSwitch
{
    /// <summary>
    /// Module level information of the switch.
    /// </summary>
    public interface IKtMSwitchSystem
    {
        string SerialNumber { get; }
    }
}
