/*
 * Exposes a native VISA-style I/O layer in ABSIO.DLL as static P/Invoke entry points, together
 * with the VISA constants its callers need. A caller can first pick which VISA library the layer
 * routes through with OpenLibrary, which falls back to DefaultLibrary, and can undo that choice
 * with CloseLibrary. It then opens a resource-manager session and uses that session handle to
 * find, parse and open resources. It reads attributes from an opened handle with viGetAttribute
 * and releases handles with viClose. Handles and status codes are all plain ints, checked against
 * VI_SUCCESS.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// Holds no instance state; every member is static or const.
    /// </summary>
    sealed class AbsIO
    {
        #region Constants

        /// <summary>
        /// Attribute identifiers passed as attrName to viGetAttribute; the caller picks the
        /// overload whose out type matches the attribute's data type.
        /// </summary>
        public const int VI_ATTR_MANF_ID =       0x3FFF00D9;
        /// <summary>
        /// The literal exceeds int.MaxValue, so unchecked keeps its bit pattern as a negative int
        /// instead of causing a compile error.
        /// </summary>
        public const int VI_ATTR_MODEL_NAME =    unchecked((int)0xBFFF0077);
        public const int VI_ATTR_MODEL_CODE =    0x3FFF00DF;
        public const int VI_ATTR_SLOT =          0x3FFF00E8;     // VXI and PXI
        public const int VI_ATTR_PXI_CHASSIS =   0x3FFF0206;

        /// <summary>
        /// Lock value for viOpen's mode argument; zero requests no lock.
        /// </summary>
        public const short VI_NO_LOCK =          0;
        /// <summary>
        /// VISA boolean values held as 16-bit integers, matching the short out overload of
        /// viGetAttribute.
        /// </summary>
        public const short VI_TRUE =             1;
        public const short VI_FALSE =            0;

        /// <summary>
        /// Interface type codes to compare with the intfType that viParseRsrc and viParseRsrcEx
        /// return.
        /// </summary>
        public const short VI_INTF_GPIB =        1;
        public const short VI_INTF_VXI =         2;
        public const short VI_INTF_GPIB_VXI =    3;
        public const short VI_INTF_ASRL =        4;
        public const short VI_INTF_TCPIP =       6;
        public const short VI_INTF_USB  =        7;

        /// <summary>
        /// In VISA, negative status values are errors and positive ones are completion or warning
        /// codes, so a non-zero result does not always mean failure.
        /// </summary>
        public const int VI_SUCCESS =            0;

        /// <summary>
        /// Candidate VISA library names; the entry at index AG_VISA is the default.
        /// </summary>
        static string[] visaLibraries = { "agVisa32.dll", "visa32.dll", "visa64.dll" };
        /// <summary>
        /// With 0, DefaultLibrary is the first entry of visaLibraries.
        /// </summary>
        static int AG_VISA = 0;
        #endregion

        #region Static Methods

        /// <summary>
        /// Uses cdecl while the vi* imports use stdcall; in a 32-bit process a calling convention
        /// that does not match the native export unbalances the stack.
        /// </summary>
        [DllImport("ABSIO.DLL",
            EntryPoint = "aioOpenLibrary",
            ExactSpelling = true,
            CharSet = CharSet.Ansi,
            SetLastError = true,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern int aioOpenLibrary(
            [In, MarshalAs(UnmanagedType.LPStr, SizeConst = 512)]
            string library);
        /// <summary>
        /// Opens the specified VISA library.
        /// </summary>
        /// <param name="library">The name of the library. If a null or zero-length
        /// string is passed instead, the current default VISA library will be used.</param>
        /// <returns>VI_SUCCESS if the method succeeds; otherwise an error code.</returns>
        public static int OpenLibrary(
            [In, MarshalAs(UnmanagedType.LPStr, SizeConst = 512)]
            string library)
        {
            // A null or empty name is replaced by visaLibraries[0], so the native call never
            // receives an empty name from this method.
            if (string.IsNullOrEmpty(library))
            {
                library = DefaultLibrary;
            }

            return aioOpenLibrary(library);
        }

        [DllImport("ABSIO.DLL",
            EntryPoint = "aioCloseLibrary",
            ExactSpelling = true,
            CharSet = CharSet.Ansi,
            SetLastError = true,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern int aioCloseLibrary();
        /// <summary>
        /// Closes the currently opened VISA library. This returns control
        /// over resource selection and opening back to the system default
        /// VISA library.
        /// </summary>
        /// <remarks>
        /// It is not an error to call CloseLibrary without having first called
        /// OpenLibrary.
        /// </remarks>
        /// <returns>VI_SUCCESS if the method succeeds; otherwise an error code.</returns>
        public static int CloseLibrary()
        {
            return aioCloseLibrary();
        }

        /// <summary>
        /// Returns an array of strings containing the names of all
        /// VISA libraries that can be <see cref="OpenLibrary">opened</see> by this
        /// code.
        /// </summary>
        public static string[] Libraries
        {
            // Returns the same array that DefaultLibrary indexes into, not a copy.
            get { return visaLibraries; }
        }

        /// <summary>
        /// The name of the default VISA library, which is loaded automatically
        /// by Windows when an application starts.
        /// </summary>
        public static string DefaultLibrary
        {
            get { return visaLibraries[AG_VISA]; }
        }

        /// <summary>
        /// Opens a resource-manager session; sesn becomes the first argument to viFindRsrc,
        /// viParseRsrc, viParseRsrcEx and viOpen, and is released with viClose.
        /// </summary>
        [DllImport("ABSIO.DLL",
            EntryPoint = "viOpenDefaultRM",
            ExactSpelling = true,
            CharSet = CharSet.Ansi,
            SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int viOpenDefaultRM(out int sesn);

        [DllImport("ABSIO.DLL",
            EntryPoint = "viGetDefaultRM",
            ExactSpelling = true,
            CharSet = CharSet.Ansi,
            SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int viGetDefaultRM(out int sesn);

        /// <summary>
        /// Searches for resources matching expr. desc receives the first match, retCount the total
        /// number of matches, and vi a find-list handle. Call viFindNext retCount minus one times
        /// to get the rest, then release the list with viClose. The marshaller passes a buffer
        /// sized by the StringBuilder's capacity, so create desc with at least 256 characters.
        /// </summary>
        [DllImport("ABSIO.DLL",
            EntryPoint = "viFindRsrc",
            ExactSpelling = true,
            CharSet = CharSet.Ansi,
            SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int viFindRsrc(
            int sesn,
            [In, MarshalAs(UnmanagedType.LPStr, SizeConst=256)]
            string expr,
            out int vi,
            out int retCount,
            [MarshalAs(UnmanagedType.LPStr, SizeConst=256)]
            StringBuilder desc);

        /// <summary>
        /// Each call writes the next match from the find list into desc; with retCount 3, for
        /// example, two calls return the second and third resources.
        /// </summary>
        [DllImport("ABSIO.DLL",
            EntryPoint = "viFindNext",
            ExactSpelling = true,
            CharSet = CharSet.Ansi,
            SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int viFindNext(
            int vi,
            [MarshalAs(UnmanagedType.LPStr, SizeConst = 256)]
            StringBuilder desc);

        /// <summary>
        /// intfType and intfNum are ref, so they must be initialized before the call; on success
        /// they hold the interface type, comparable with the VI_INTF_ constants, and the interface
        /// number.
        /// </summary>
        [DllImport("ABSIO.DLL",
            EntryPoint = "viParseRsrc",
            ExactSpelling = true,
            CharSet = CharSet.Ansi,
            SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int viParseRsrc(
            int sesn,
            [In, MarshalAs(UnmanagedType.LPStr, SizeConst = 256)]
            string desc,
            ref short intfType,
            ref short intfNum);

        /// <summary>
        /// Works like viParseRsrc but also fills three caller-sized buffers: the resource class,
        /// the name with aliases expanded, and the alias if one exists.
        /// </summary>
        [DllImport("ABSIO.DLL",
            EntryPoint = "viParseRsrcEx",
            ExactSpelling = true,
            CharSet = CharSet.Ansi,
            SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int viParseRsrcEx(
            int sesn,
            string desc,
            ref short intfType,
            ref short intfNum,
            [MarshalAs(UnmanagedType.LPStr, SizeConst = 256)]
            StringBuilder rsrcClass,
            [MarshalAs(UnmanagedType.LPStr, SizeConst = 256)]
            StringBuilder expandedUnaliasedName,
            [MarshalAs(UnmanagedType.LPStr, SizeConst = 256)]
            StringBuilder aliasIfExists);

        /// <summary>
        /// Opens the resource named viDesc within session sesn; mode takes a lock value such as
        /// VI_NO_LOCK, timeout is in milliseconds, and the returned vi is the handle for
        /// viGetAttribute and viClose.
        /// </summary>
        [DllImport("ABSIO.DLL",
            EntryPoint = "viOpen",
            ExactSpelling = true,
            CharSet = CharSet.Ansi,
            SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int viOpen(
            int sesn,
            [In, MarshalAs(UnmanagedType.LPStr, SizeConst = 256)]
            string viDesc,
            int mode,
            int timeout,
            out int vi);

        [DllImport("ABSIO.DLL",
            EntryPoint = "viClose",
            ExactSpelling = true,
            CharSet = CharSet.Ansi,
            SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int viClose(int vi);

        /// <summary>
        /// Four overloads share this one native entry point and differ only in the out type; the
        /// overload must match the attribute's native size, one of byte, 16-bit, 32-bit or string.
        /// </summary>
        [DllImport("ABSIO.DLL",
            EntryPoint = "viGetAttribute",
            ExactSpelling = true,
            CharSet = CharSet.Ansi,
            SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int viGetAttribute(
            int vi,
            int attrName,
            out byte attrValue);

        [DllImport("ABSIO.DLL",
            EntryPoint = "viGetAttribute",
            ExactSpelling = true,
            CharSet = CharSet.Ansi,
            SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int viGetAttribute(
            int vi,
            int attrName,
            out short attrValue);

        [DllImport("ABSIO.DLL",
            EntryPoint = "viGetAttribute",
            ExactSpelling = true,
            CharSet = CharSet.Ansi,
            SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int viGetAttribute(
            int vi,
            int attrName,
            out int attrValue);

        /// <summary>
        /// String attributes are written into attrValue, which needs a capacity of at least 256
        /// characters.
        /// </summary>
        [DllImport("ABSIO.DLL",
            EntryPoint = "viGetAttribute",
            ExactSpelling = true,
            CharSet = CharSet.Ansi,
            SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern int viGetAttribute(
            int vi,
            int attrName,
            [MarshalAs(UnmanagedType.LPStr, SizeConst = 256)]
            StringBuilder attrValue);

        #endregion

    }
}
