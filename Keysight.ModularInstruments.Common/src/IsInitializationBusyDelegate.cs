using System;
using System.Windows;

namespace Keysight.ModularInstruments.Common.Sfp
{
    #region *** Public Delegates ***

    /// <summary>
    /// This delegate signature is used by the framework when it calls into the driver writer, to do a periodic poll to see if the driver is still
    /// doing something (such as switching boot-loader and driver).  This signature and the one for StartDriverInitialization are consistent with
    /// the way .NET drivers call back to C/C++ via the .NET/C proxy driver.
    /// </summary>
    /// <param name="IsInited">bool parameter that tells the caller if the driver is finished with its initialization (only meaningful if the result of
    /// the call is false otherwise.</param>
    /// <param name="Error">Set by the driver when initialization encountered an error that needs to be reported by the framework</param>
    /// <returns>Should return true if the driver is busy, false otherwise</returns>
    public delegate bool IsInitializationBusyDelegate(ref bool IsInited, ref Exception Error);

    #endregion *** Public Delegates ***


}
