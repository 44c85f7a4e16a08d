/*
 * Declares a COM-visible contract for opening and closing a resource, refreshing, showing prompts
 * and waiting on the user.
 */
using System.Runtime.InteropServices;

namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// This interface is approved for COM exposure for external usage.
    /// </summary>
    [ComVisibleAttribute(true)]
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    public interface ILiveSfp
    {
        bool ControlsEnabled { get; set; }
        bool AutoRefresh { get; set; }
        double RefreshPeriod { get; set; }
        bool IsVisible { get; set; }
        void Open(string resourceDescriptor, string Options);
        void Close();
        void Exit();
        void Refresh(bool WaitUntilDone);
        /// <summary>
        /// Buttons picks Ok, OkCancel or YesNo, and the return is one of the five
        /// LiveSfpPromptResults values.
        /// </summary>
        LiveSfpPromptResults Prompt(string Message, string Title, LiveSfpPromptButtons Buttons, bool WaitForResults);
        bool WaitForUser(int Timeout);
    }
}
