/*
 * Declares one instrument family name and the two model identifiers that belong to it, under the
 * InstrumentFamilies attribute.
 */
using MindWorks.Nimbus;

using Keysight.KtPUsbChassis;
using KtPUsbChassis = Keysight.KtPUsbChassis.KtPUsbChassis;
using ingIOLib;

namespace Keysight.KtPUsbChassis
{
    [InstrumentFamilies]
    internal static class Families
    {
        internal const string DefaultFamily = "DefaultFamily";
        internal static readonly string[] DefaultFamilyMembers = { "P6001A", "P6002A" };
    }
}
