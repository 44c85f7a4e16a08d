// Stand-in for the core of the MindWorks Nimbus driver framework: the attributes the drivers
// put on their classes and members, and the model registration read from [InstrumentModels].
using System;
using System.Linq;

namespace MindWorks.Nimbus
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class NimbusCompilerModifiedAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class DriverPropertyAttribute : Attribute
    {
        public bool Lock { get; set; }

        public bool SuppressPollInstrumentErrors { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class DriverMethodAttribute : Attribute
    {
        public bool Lock { get; set; }

        public bool SuppressPollInstrumentErrors { get; set; }
    }

    [AttributeUsage(AttributeTargets.Event)]
    internal sealed class DriverEventAttribute : Attribute
    {
        public bool SuppressPollInstrumentErrors { get; set; }
    }

    /// <summary>How a property answers in simulation; the drivers code the answer themselves.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class SimulationAttribute : Attribute
    {
        public SimulationAttribute(SimulationMode mode)
        {
            Mode = mode;
        }

        public SimulationAttribute(SimulationMode mode, string[] values)
            : this(mode)
        {
        }

        public SimulationMode Mode { get; private set; }

        public string Default { get; set; }
    }

    /// <summary>The static, comma-separated physical names of a repeated capability.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class PhysicalNamesAttribute : Attribute
    {
        public PhysicalNamesAttribute(string names)
        {
            Names = names;
        }

        public string Names { get; private set; }

        public bool UseQualifiedNames { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class NullAllowedAttribute : Attribute
    {
    }

    /// <summary>The models a driver supports; the first is the model a simulated session reports.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class InstrumentModelsAttribute : Attribute
    {
        public InstrumentModelsAttribute(params string[] models)
        {
            Models = models;
        }

        public string[] Models { get; private set; }

        internal static string[] SupportedModels(Type driverType)
        {
            InstrumentModelsAttribute registration = driverType.Assembly.GetTypes()
                .Select(t => (InstrumentModelsAttribute)GetCustomAttribute(t, typeof(InstrumentModelsAttribute)))
                .FirstOrDefault(a => a != null);
            return registration == null ? new string[0] : (string[])registration.Models.Clone();
        }

        internal static string DefaultModel(Type driverType)
        {
            return SupportedModels(driverType).FirstOrDefault() ?? "";
        }
    }

    /// <summary>Marks the class whose "…Family" and "…FamilyMembers" fields name the model families.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class InstrumentFamiliesAttribute : Attribute
    {
        /// <summary>Every model of every family the driver's assembly registers.</summary>
        internal static string[] FamilyMembers(Type driverType)
        {
            return driverType.Assembly.GetTypes()
                .Where(t => IsDefined(t, typeof(InstrumentFamiliesAttribute)))
                .SelectMany(t => t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
                .Where(f => f.Name.EndsWith("FamilyMembers", StringComparison.Ordinal) && f.FieldType == typeof(string[]))
                .SelectMany(f => (string[])f.GetValue(null))
                .ToArray();
        }
    }
}
