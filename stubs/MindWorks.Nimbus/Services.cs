// Stand-in for the core of the MindWorks Nimbus driver framework: its error service, its message
// resources and the physical-name type of the repeated-capability manager.
using Ivi.Driver;

namespace MindWorks.Nimbus
{
    internal static class ErrorService
    {
        internal static OperationNotSupportedException OperationNotSupported(string interfaceName, string memberName)
        {
            return new OperationNotSupportedException(string.Format("{0}.{1} is not supported by this driver.", interfaceName, memberName));
        }
    }

    internal static class NclResources
    {
        internal static string ErrorQueryNoError
        {
            get { return "No error."; }
        }

        internal static string SelfTestPassed
        {
            get { return "Self test passed."; }
        }
    }

    /// <summary>A physical name as the repeated-capability manager looks it up.</summary>
    internal sealed class PhysicalName
    {
    }
}
