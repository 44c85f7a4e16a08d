/*
 * Bit flags for optional driver operations; AllExceptInterchangeCheck is 29, that is 1+4+8+16, and
 * All is 31, every flag set.
 */
using System;

namespace MindWorks.Nimbus
{
    [Flags]
    internal enum Capabilities
    {
        None = 0,

        IdQuery = 1,
        InterchangeCheck = 2,
        Reset = 4,
        RevisionQuery = 8,
        SelfTest = 16,

        AllExceptInterchangeCheck = 29,
        All = 31
    }
}
