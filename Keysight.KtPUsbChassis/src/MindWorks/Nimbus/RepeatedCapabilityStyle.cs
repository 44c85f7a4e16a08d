/*
 * Two-way choice between Parameter and Selector styles of repeated capability.
 */
namespace MindWorks.Nimbus
{
    internal enum RepeatedCapabilityStyle
    {
        Parameter,
        Selector
    }
}
