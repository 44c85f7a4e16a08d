/*
 * Lists the model strings the driver knows, of which only P6001A is named in the InstrumentModels
 * attribute, and defines the enums for the eight trigger lines, trigger port direction and
 * reference clock source.
 */
using Ivi.Driver;
using MindWorks.Nimbus;

namespace Keysight.KtPUsbChassis
{
    [InstrumentModels(P6001A)]
    internal static class Models
    {
        internal const string Any = "";
        internal const string P6001A = "P6001A";
        internal const string P6002A = "P6002A";
    }

    public enum Trigger
    {
        PXI_TRIG0,
        PXI_TRIG1,
        PXI_TRIG2,
        PXI_TRIG3,
        PXI_TRIG4,
        PXI_TRIG5,
        PXI_TRIG6,
        PXI_TRIG7
    }

    public enum TriggerPortDriveType
    {
        Input,
        Output
    }

    public enum RefClockSource
    {
        Internal,
        External
    }
}
