/*
 * Imports the Windows StrCmpLogicalW function, which compares two strings with digit runs ordered
 * by numeric value.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Keysight.ModularInstruments.Common.Sfp
{
    [
    SuppressUnmanagedCodeSecurity
    ]
    static class SafeNativeMethods
    {
        /// <summary>
        /// CharSet.Unicode marshals both strings as UTF-16.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);
    }

}
