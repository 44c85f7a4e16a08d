/*
 * Contract for resolving full repeated-capability names to physical names within a parent-child
 * chain of managers, exposing name count and ancestor depth.
 */
namespace MindWorks.Nimbus
{
    internal interface IRepCapManager
    {
        PhysicalName LookupPhysicalName(string fullName);
        IRepCapManager Parent { get; }
        string RepCapName { get; }
        int GetNumberOfAncestors();
        int PhysicalNameCount { get; }
        bool UseQualifiedPhysicalNames { get; }
    }
}
