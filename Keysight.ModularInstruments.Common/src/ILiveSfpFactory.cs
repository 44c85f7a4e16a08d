/*
 * COM-visible factory that creates and unloads ILiveSfp instances, each keyed by an integer
 * instance id.
 */
using System.Runtime.InteropServices;

namespace Keysight.ModularInstruments.Common.Sfp
{
    [ComVisibleAttribute(true)]
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    public interface ILiveSfpFactory
    {
        ILiveSfp Create(int instanceId);
        void Unload(int instanceId);
    }
}
