/*
 * Enumerates the COM-visible button sets and results used by ILiveSfp.Prompt.
 */
using System.Runtime.InteropServices;

namespace Keysight.ModularInstruments.Common.Sfp
{
    [ComVisibleAttribute(true)]
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    public enum LiveSfpPromptButtons
    {
        Ok,
        OkCancel,
        YesNo
    }

    [ComVisibleAttribute(true)]
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    public enum LiveSfpPromptResults
    {
        /// <summary>
        /// None is 0, the enum's default, so it differs from every button result.
        /// </summary>
        None,
        Ok,
        Cancel,
        Yes,
        No
    }
}
