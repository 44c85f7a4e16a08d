/*
 * Exposes the Windows shlwapi StrCmpLogicalW comparison to managed code.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Keysight.ModularInstruments.Common.Sfp.ControlsSupport
{
    [
    SuppressUnmanagedCodeSecurity
    ]
    static class SafeNativeMethods
    {
        /// <summary>
        /// Orders digit runs by numeric value, so "a2" sorts before "a10"; returns negative, zero
        /// or positive.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);
    }

}
