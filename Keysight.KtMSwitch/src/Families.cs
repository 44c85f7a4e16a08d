using MindWorks.Nimbus;

namespace Keysight.KtMSwitch
{
    /// <summary>
    /// Model numbers this driver accepts, by number of inputs.
    /// </summary>
    [InstrumentFamilies]
    internal static class Families
    {
        internal const string Mux16Family = "Mux16Family";
        internal static readonly string[] Mux16FamilyMembers = { "M9164A", "P9164A" };
        internal const string Mux8Family = "Mux8Family";
        internal static readonly string[] Mux8FamilyMembers = { "M9165A", "P9165A" };
    }
}
