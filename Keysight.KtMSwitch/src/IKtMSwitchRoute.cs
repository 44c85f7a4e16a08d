namespace Keysight.KtMSwitch
{
    /// <summary>
    /// Direct relay control by physical channel names of the form "p&lt;port&gt;ch&lt;channel&gt;".
    /// Banks are the two common ports, 1 and 2.
    /// </summary>
    public interface IKtMSwitchRoute
    {
        void CloseChannel(string UserInputChannel);
        int[] GetBankState(int bank);
        bool IsChannelClosed(string channel);
        void OpenAll();
        void OpenBank(int bank);
    }
}
