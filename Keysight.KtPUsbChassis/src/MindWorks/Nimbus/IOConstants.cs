/*
 * Shared timeout constants: DefaultTimeout evaluates to 2000 and CurrentTimeout to -1.
 */
namespace MindWorks.Nimbus
{
    public static class IOConstants
    {
        public const int CurrentTimeout = -1;
        public const int DefaultTimeout = 2 * 1000;
    }
}
