/*
 * Three simulation choices: Manual, ConstantValue and LastValue.
 */
using Ivi.Driver;

namespace MindWorks.Nimbus
{
    internal enum SimulationMode
    {
        Manual,
        ConstantValue,
        LastValue
    }
}
