// Stand-in for the IVI.NET switch class assembly (Ivi.Swtch.dll) of the IVI Foundation: the
// interfaces, enums and exceptions that the switch driver uses, with the members it calls.
using System;
using Ivi.Driver;

namespace Ivi.Swtch
{
    public interface IIviSwtch : IIviDriver
    {
        IIviSwtchChannelCollection Channels { get; }
        IIviSwtchPath Path { get; }
        IIviSwtchScan Scan { get; }
    }

    public interface IIviSwtchPath
    {
        bool IsDebounced { get; }
        PathCapability CanConnect(string channel1, string channel2);
        void Connect(string channel1, string channel2);
        void Disconnect(string channel1, string channel2);
        void DisconnectAll();
        string[] GetPath(string channel1, string channel2);
        void SetPath(string[] pathList);
        void WaitForDebounce(PrecisionTimeSpan maximumTime);
    }

    public interface IIviSwtchScan
    {
        string List { get; set; }
        bool IsScanning { get; }
        bool Continuous { get; set; }
        int NumberOfColumns { get; }
        int NumberOfRows { get; }
        string ScannerAdvancedOutput { get; set; }
        PrecisionTimeSpan Delay { get; set; }
        string Input { get; set; }
        ScanMode Mode { get; set; }
        void ConfigureList(string list, ScanMode mode);
        void ConfigureTrigger(PrecisionTimeSpan scanDelay, string triggerInput, string scannerAdvancedOutput);
        void Initiate();
        void Abort();
        void SendSoftwareTrigger();
        void WaitForScanComplete(PrecisionTimeSpan maximumTime);
    }

    public interface IIviSwtchChannel : IIviRepeatedCapabilityIdentification
    {
        bool IsConfigurationChannel { get; set; }
        bool IsSourceChannel { get; set; }
        IIviSwtchCharacteristics Characteristics { get; }
    }

    public interface IIviSwtchCharacteristics
    {
        double ACCurrentCarryMax { get; }
        double ACCurrentSwitchingMax { get; }
        double ACPowerCarryMax { get; }
        double ACPowerSwitchingMax { get; }
        double ACVoltageMax { get; }
        double Bandwidth { get; }
        double DCCurrentCarryMax { get; }
        double DCCurrentSwitchingMax { get; }
        double DCPowerCarryMax { get; }
        double DCPowerSwitchingMax { get; }
        double DCVoltageMax { get; }
        double Impedance { get; }
        PrecisionTimeSpan SettlingTime { get; }
        int WireMode { get; }
    }

    public interface IIviSwtchChannelCollection : IIviRepeatedCapabilityCollection<IIviSwtchChannel>
    {
    }

    public enum PathCapability
    {
        Available,
        Exists,
        Unsupported,
        ResourceInUse,
        SourceConflict,
        ChannelNotAvailable
    }

    public enum ScanMode
    {
        None,
        BreakBeforeMake,
        BreakAfterMake
    }

    public class SwtchException : Exception
    {
        public SwtchException(string message) : base(message) { }
    }

    public class NoSuchPathException : SwtchException
    {
        public NoSuchPathException(string message) : base(message) { }
        public NoSuchPathException(string channel1, string channel2)
            : base(string.Format("No path exists between {0} and {1}.", channel1, channel2)) { }
    }

    public class EmptySwitchPathException : SwtchException
    {
        public EmptySwitchPathException() : base("The path list is empty.") { }
    }

    public class ChannelsAlreadyConnectedException : SwtchException
    {
        public ChannelsAlreadyConnectedException(string message) : base(message) { }
    }

    public class ResourceInUseException : SwtchException
    {
        public ResourceInUseException() : base("A channel of the path is in use by another path.") { }
        public ResourceInUseException(string message) : base(message) { }
    }

    public class NotAConfigurationChannelException : SwtchException
    {
        public NotAConfigurationChannelException(string message) : base(message) { }
    }

    public class ChannelDuplicatedInLegException : SwtchException
    {
        public ChannelDuplicatedInLegException(string message) : base(message) { }
    }

    public class ChannelDuplicatedInPathException : SwtchException
    {
        public ChannelDuplicatedInPathException(string message) : base(message) { }
    }

    public class CannotConnectDirectlyException : SwtchException
    {
        public CannotConnectDirectlyException(string message) : base(message) { }
    }

    public class IsConfigurationChannelException : SwtchException
    {
        public IsConfigurationChannelException() : base("A configuration channel cannot be an end point of a path.") { }
        public IsConfigurationChannelException(string message) : base(message) { }
    }

    public class ExplicitConnectionExistsException : SwtchException
    {
        public ExplicitConnectionExistsException() : base("The two channels are already explicitly connected.") { }
    }

    public class AttemptToConnectSourcesException : SwtchException
    {
        public AttemptToConnectSourcesException() : base("Both channels are source channels.") { }
        public AttemptToConnectSourcesException(string message) : base(message) { }
    }

    public class CannotConnectToItselfException : SwtchException
    {
        public CannotConnectToItselfException() : base("A channel cannot be connected to itself.") { }
    }

    public class PathNotFoundException : SwtchException
    {
        public PathNotFoundException() : base("No path can be found between the two channels.") { }
    }
}
