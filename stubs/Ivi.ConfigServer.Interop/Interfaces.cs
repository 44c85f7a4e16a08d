// Stand-in for the IVI Foundation's configuration server interop (Ivi.ConfigServer.Interop.dll):
// the store's interfaces, with the members the drivers and the front-panel library use.

namespace Ivi.ConfigServer.Interop
{
    public interface IviConfigStore
    {
        IviCollection<IviLogicalName> LogicalNames { get; }
        IviCollection<IviSession> Sessions { get; }
        IviCollection<IviDriverSession> DriverSessions { get; }
        IviCollection<IviHardwareAsset> HardwareAssets { get; }
        IviCollection<IviSoftwareModule> SoftwareModules { get; }
        string MasterLocation { get; }
        string ActualLocation { get; }
        void Deserialize(string location);
        void Serialize(string location);
    }

    public interface IIviNamed
    {
        string Name { get; set; }
    }

    public interface IviLogicalName : IIviNamed
    {
        string Description { get; set; }
        IviSession Session { get; set; }
    }

    public interface IviSession : IIviNamed
    {
        string Description { get; set; }
        string SoftwareModuleName { get; }
        IviHardwareAsset HardwareAsset { get; set; }
        IviSoftwareModule SoftwareModule { get; set; }
        IviCollection<IIviDataComponent> DataComponents { get; }
    }

    public interface IviDriverSession : IviSession
    {
        bool Cache { get; set; }
        string DriverSetup { get; set; }
        bool InterchangeCheck { get; set; }
        bool QueryInstrStatus { get; set; }
        bool RangeCheck { get; set; }
        bool RecordCoercions { get; set; }
        bool Simulate { get; set; }
        IviCollection<IviVirtualName> VirtualNames { get; }
    }

    public interface IviHardwareAsset : IIviNamed
    {
        string Description { get; set; }
        string IOResourceDescriptor { get; set; }
    }

    public interface IviSoftwareModule : IIviNamed
    {
        string Description { get; set; }
        string SupportedInstrumentModels { get; set; }
    }

    public interface IIviDataComponent : IIviNamed
    {
    }

    /// <summary>A virtual name of a driver session and the physical name it maps to.</summary>
    public interface IviVirtualName : IIviNamed
    {
        string MapTo { get; set; }
    }
}
