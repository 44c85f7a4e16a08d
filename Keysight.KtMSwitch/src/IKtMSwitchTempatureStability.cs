namespace Keysight.KtMSwitch
{
    /// <summary>
    /// Temperature control of the switch module.
    /// </summary>
    public interface IKtMSwitchTempatureStability
    {
        void ResetTemperatureControl();
        bool IsTemperatureStabilized();
    }
}
