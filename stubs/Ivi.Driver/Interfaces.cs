// Stand-in for the IVI.NET shared components (Ivi.Driver.dll) of the IVI Foundation: the
// inherent interfaces that the drivers implement, with the members their callers use.
using System;
using System.Collections.Generic;

namespace Ivi.Driver
{
    public interface IIviComponentIdentity
    {
        string Description { get; }
        string Revision { get; }
        string Vendor { get; }
    }

    public interface IIviDriverIdentity : IIviComponentIdentity
    {
        string InstrumentManufacturer { get; }
        string InstrumentModel { get; }
        string InstrumentFirmwareRevision { get; }
        string Identifier { get; }
        int SpecificationMajorVersion { get; }
        int SpecificationMinorVersion { get; }
        string[] GetSupportedInstrumentModels();
        string[] GetGroupCapabilities();
    }

    public interface IIviDriverOperation
    {
        event EventHandler<WarningEventArgs> Warning;
        event EventHandler<CoercionEventArgs> Coercion;
        event EventHandler<InterchangeCheckWarningEventArgs> InterchangeCheckWarning;
        string LogicalName { get; }
        string IOResourceDescriptor { get; }
        bool Cache { get; set; }
        bool QueryInstrumentStatus { get; set; }
        bool RangeCheck { get; set; }
        bool Simulate { get; set; }
        string DriverSetup { get; }
        void ResetInterchangeCheck();
        void InvalidateAllAttributes();
    }

    public interface IIviDriverUtility
    {
        ErrorQueryResult ErrorQuery();
        SelfTestResult SelfTest();
        void Disable();
        void ResetWithDefaults();
        void Reset();
        IIviDriverLock Lock();
        IIviDriverLock Lock(PrecisionTimeSpan maxTime);
    }

    /// <summary>A session lock, held until it is disposed.</summary>
    public interface IIviDriverLock : IDisposable
    {
    }

    public interface IIviDriver
    {
        IIviDriverOperation DriverOperation { get; }
        IIviDriverIdentity Identity { get; }
        IIviDriverUtility Utility { get; }
        void Close();
    }

    public interface IIviRepeatedCapabilityIdentification
    {
        string Name { get; }
    }

    public interface IIviRepeatedCapabilityCollection<T> : IEnumerable<T>
    {
        T this[string name] { get; }
        int Count { get; }
    }

    /// <summary>
    /// Only PutElements is declared in this stub; the IVI.NET waveform interface also has other
    /// members, such as the sample interval and the start time.
    /// </summary>
    public interface IWaveform<T>
    {
        void PutElements(T[] data);
    }
}
