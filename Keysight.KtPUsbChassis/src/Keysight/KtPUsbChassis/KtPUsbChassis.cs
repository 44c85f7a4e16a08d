using MindWorks.Nimbus;
using Ivi.Driver;
using System;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;

namespace Keysight.KtPUsbChassis
{
    /// <summary>The IVI instrument driver for the P6001A PXI chassis.</summary>
    public sealed class KtPUsbChassis :
        Driver,
        IKtPUsbChassis,
        Ivi.Driver.IIviDriverOperation,
        Ivi.Driver.IIviDriverIdentity,
        Ivi.Driver.IIviDriverUtility,
        IKtPUsbChassisReferenceClock,
        IKtPUsbChassisReferenceClockAlarm,
        IKtPUsbChassisSystem,
        IKtPUsbChassisExternalSignals
    {
        // IO
        internal ingIOLib.IngotInterface _ingotInterface = null;
        /// <summary>
        /// This hardware ID is passed to every I/O library call. It is null in simulation.
        /// </summary>
        internal StringBuilder _hwID;
        /// <summary>
        /// The status object is created only for hardware sessions and is null in simulation.
        /// </summary>
        internal Status _status;
        /// <summary>
        /// This is the resource name as passed to the constructor. The hardware ID is taken during
        /// I/O setup from the session's resource descriptor, which is this name unless it is a
        /// logical name of the IVI configuration store.
        /// </summary>
        private string mResourceString;
        
        // Module and Fan counts
        public uint _numPxiModules;
        public uint _numFans;

        /// <summary>Error message for when the driver attempts an operation while it is not initialized.</summary>
        private const string ERROR_NOT_INITIALIZED = "A connection to the instrument has not been established.";
        /// <summary>Error message for when the instrument has sent an unexpected response to a query.</summary>
        private const string ERROR_UNEXPECTED_RESPONSE = "Unexpected response from the instrument.";
        private const string ERROR_CHASSIS_API = "Chassis returned error.";
        private const string ERROR_IO_API = "Chassis returned IO error.";

        /// <summary>Error message for when the driver has already been initialized and Initialize is called.</summary>
        private const string ERROR_ALREADY_INITIALIZED = "The driver is already initialized.";
        /// <summary>Warning message when initialize detects self test issues.</summary>
        private const string WARN_SELF_TEST_RECOMMENDED = "Initialization succeeded with self test issues reported. Please run self test to obtain details.";

        /// <summary>Public constructor for the P6001A driver class</summary>
        /// <param name="resourceName">The logical name of the resource, the name should be contained in the IVI configuration store.</param>
        /// <param name="idQuery">The query id indicates the instrument model is checked to make sure it is supported by the driver.</param>
        /// <param name="reset">The reset indicates the instrument are reset during initialization.</param>
        public KtPUsbChassis(string resourceName, bool idQuery, bool reset)
            : this(resourceName, idQuery, reset, String.Empty)
        {
            // When this line runs, the chained constructor has already stored the same name and
            // completed Initialize.
            mResourceString = resourceName;
        }
        
        /// <summary>Public constructor for the P6001A driver class</summary>
        /// <param name="resourceName">The logical name of the resource, the name should be contained in the IVI configuration store.</param>
        /// <param name="idQuery">The query id indicates the instrument model is checked to make sure it is supported by the driver.</param>
        /// <param name="reset">The reset indicates the instrument are reset during initialization.</param>
        /// <param name="options">The initialization option string used to specify simulation, caching, logging. As defined in the IVI Abstract Capabilities specification.</param>
        /// <remarks>The initialization option parameter is a string that specifies initialization options.  These options can include whether to simulate I/O or use the cache, whether to enable debug logging, and whether to encode location-based repeated capabilities.
        /// <para> There are four options that can be specified in the options string, they are: </para>
        /// <para> LogLevel =  0 (Off): No logging information generated  </para>
        /// <para> LogLevel =  1 (Error): Record errors only. Errors reported by the driver are recorded in the log.  </para>
        /// <para> LogLevel =  2 (Calls): Record errors plus calls to IVI drivers and detailed information.  </para>
        /// <para> LogLevel =  3 (Data): Record calls plus message data.  </para>
        /// <para> Simulate = 0|1.  The default is 0.  If you set Simulate to 1, the driver creates a simulated hardware object for testing.  </para>
        /// <para> Cache = 0|1.  The default is 1.  If you set Cache to 1, the driver can store property value as global shadow variables and reduce the communication to the instrument.  </para>
        /// <para> RangeCheck = 0|1.  The default is 1.  If you set RangeCheck to 0, the driver disables range checking for all parameters. Possible to protect the driver on bad user input.  </para>
        /// <para> QueryInstrumentStatus = 0|1.  The default is 0.  If you set QueryInstrumentStatus to 1, the driver query instrument status by reading the standard event queue have event registers after every function call. An exception is thrown if the instrument reports an error when reading or writing a value.  </para>
        /// <para> Interchangeability checking are optional. If interchange checking enabled, any capabilities that affect interchangeability of the driver generates a run-time error.  </para>
        /// <para> InterchangeCheck = 0|1.  The default is 1.  If you set InterchangeCheck to 1, the driver perform interchangeability checking for all potentially interchangeable behaviors.  This includes runtime parameter validation that would not be performed with interchangeability checking disabled.  </para>
        /// Example: "Simulate=1, RangeCheck=1, QueryInstrumentStatus=1, Cache=0, LogLevel=3"
        /// </remarks>
        public KtPUsbChassis(string resourceName, bool idQuery, bool reset, String options)
        {
            // The resource name is stored as passed. The I/O setup splits the session's resource
            // descriptor, which Initialize resolves from it, to find the hardware ID.
            mResourceString = resourceName;
            Initialize(resourceName, idQuery, reset, options, LockType.AppDomain, "", 2000, 2000, 5000);
            FinalConstruct();
        }

        /// <summary>Public constructor for the P6001A driver class</summary>
        /// <param name="resourceName">The logical name of the resource, the name should be contained in the IVI configuration store.</param>
        /// <param name="idQuery">The query id indicates the instrument model is checked to make sure it is supported by the driver.</param>
        /// <param name="reset">The reset indicates the instrument are reset during initialization.</param>
        /// <param name="lockType">The lock type used to create a singleton instance.</param>
        /// <param name="accessKey">The access key used to create a singleton instance, case sensitive access key.</param>
        /// <param name="options">The initialization option string used to specify simulation, caching, logging. As defined in the IVI Abstract Capabilities specification.</param>
        /// <remarks>The initialization option parameter is a string that specifies initialization options.  These options can include whether to simulate I/O or use the cache, whether to enable debug logging, and whether to encode location-based repeated capabilities.
        /// <para> There are four options that can be specified in the options string, they are: </para>
        /// <para> LogLevel =  0 (Off): No logging information generated  </para>
        /// <para> LogLevel =  1 (Error): Record errors only. Errors reported by the driver are recorded in the log.  </para>
        /// <para> LogLevel =  2 (Calls): Record errors plus calls to IVI drivers and detailed information.  </para>
        /// <para> LogLevel =  3 (Data): Record calls plus message data.  </para>
        /// <para> Simulate = 0|1.  The default is 0.  If you set Simulate to 1, the driver creates a simulated hardware object for testing.  </para>
        /// <para> Cache = 0|1.  The default is 1.  If you set Cache to 1, the driver can store property value as global shadow variables and reduce the communication to the instrument.  </para>
        /// <para> RangeCheck = 0|1.  The default is 1.  If you set RangeCheck to 0, the driver disables range checking for all parameters. Possible to protect the driver on bad user input.  </para>
        /// <para> QueryInstrumentStatus = 0|1.  The default is 0.  If you set QueryInstrumentStatus to 1, the driver query instrument status by reading the standard event queue have event registers after every function call. An exception is thrown if the instrument reports an error when reading or writing a value.  </para>
        /// <para> Interchangeability checking are optional. If interchange checking enabled, any capabilities that affect interchangeability of the driver generates a run-time error.  </para>
        /// <para> InterchangeCheck = 0|1.  The default is 1.  If you set InterchangeCheck to 1, the driver perform interchangeability checking for all potentially interchangeable behaviors.  This includes runtime parameter validation that would not be performed with interchangeability checking disabled.  </para>
        /// Example: "Simulate=1, RangeCheck=1, QueryInstrumentStatus=1, Cache=0, LogLevel=3"
        /// </remarks>
        public KtPUsbChassis(string resourceName, bool idQuery, bool reset, LockType lockType, string accessKey, String options)
        {
            mResourceString = resourceName;
            Initialize(resourceName, idQuery, reset, options, lockType, accessKey, 2000, 2000, 5000);
            FinalConstruct();
        }
        
        /// <summary>Closes the I/O and releases driver-owned resources.</summary>
        protected override void CleanupUnmanagedResources()
        {
        }

        /// <summary>Opens the instrument I/O. Derived classes should override the method
        /// to create instrument-specific I/O objects.
        /// </summary>
        protected override void InitializeIO()
        {
            // In simulation no I/O object is ever created, so _ingotInterface, _hwID and _status
            // stay null. Every member that touches them must test SimulationEnabled before using
            // them.
            if (this.Session.InitOptions.SimulationEnabled) return;
            this.InitializeIngotIO();
        }

        /// <summary>Closes the instrument I/O.</summary>
        internal override void CloseIO()
        {
            if (this.Session.InitOptions.SimulationEnabled) return;

            this.CloseIngotIO();
        }

        /// <summary>Resets the various IO buffers to clear errors.</summary>
        protected override void ClearIO()
        {
            if (this.Session.InitOptions.SimulationEnabled) return;//Nothing
        }

        /// <summary>Queries the instrument ID, etc. Derived classes override the method as needed
        /// and perform instrument identity in accordance with the Nimbus driver development standard.
        /// </summary>
        /// <remarks>
        /// Nimbus driver development deviates from the strict IVI standard
        /// by separating the responsibility of acquiring identity information from instrument initialization.
        /// </remarks>
        protected override void InitializeIdentification()
        {
            // The manufacturer is set before the simulation branch, so both modes report it.
            Session.InstrumentManufacturer = "Keysight Technologies";

            // Simulated identity values are fixed. The serial number here differs from the
            // "Sim0000" that System.SerialNumber returns in simulation.
            if (Session.InitOptions.SimulationEnabled)
            {
                Session.InstrumentSerialNumber = "1234567890";
                Session.InstrumentModel = "P6001A";
                Session.InstrumentFirmwareRevision = "1,0";
                return;
            }

            StringBuilder fwRevision = new StringBuilder("", (int)ingIOLib.IngotInterface.StringSize.REVISION);

            // If the hardware firmware revision query fails, identification stops with an I/O
            // error.
            if (_ingotInterface.ingGetHardwareFWRevision(_hwID, (uint)ingIOLib.IngotInterface.FWFileType.FPGA, fwRevision) != (int)ingIOLib.IngotInterface.Error.NONE)
            {//Check FW revision
                throw new KtPUsbChassisException(ERROR_IO_API);
            }

            uint major = 0, minor = 0, build = 0, revision = 0;
            if (_ingotInterface.ingGetDLLVersion(out major, out minor, out build, out revision) != (int)ingIOLib.IngotInterface.Error.NONE)
            {//Should not fail, but check
                throw new KtPUsbChassisException(ERROR_IO_API);
            }
            //FW revision string as the hardware reports it
            Session.InstrumentFirmwareRevision = fwRevision.ToString();

        }

        private void InitializeIngotIO()
        {
            // A second initialization without closing first is refused. CloseIngotIO resets the
            // field to null, which allows initialization again after Close.
            if (_ingotInterface != null)
            {
                throw new KtPUsbChassisException(ERROR_ALREADY_INITIALIZED);
            }

            // The I/O layer never simulates. Simulation is handled entirely in this class, which
            // returns before any I/O call.
            _ingotInterface = new ingIOLib.IngotInterface(bEnableConsoleLogging: false);

            ingIOLib.IngotInterface.Error err = ingIOLib.IngotInterface.Error.NONE;

            // Load ingot library
            err = _ingotInterface.LoadLibrary(false);
            // These four codes mean the I/O library could not be found, loaded, or matched in
            // version. They are reported as an installation problem. Any other failure is reported
            // as not initialized.
            if (err == ingIOLib.IngotInterface.Error.DLL_REGISTRY_NOT_FOUND || err == ingIOLib.IngotInterface.Error.DLL_NOT_FOUND ||
                err == ingIOLib.IngotInterface.Error.DLL_FUNCTION_NOT_FOUND || err == ingIOLib.IngotInterface.Error.DLL_REVISION)
            {
                throw new KtPUsbChassisException("IVI driver installation corrupt, please reinstall.");
            }
            else if (err != ingIOLib.IngotInterface.Error.NONE)
            {
                throw new KtPUsbChassisException(ERROR_NOT_INITIALIZED);
            }

            // Build Hardware ID from string
            string[] stringSeparators = new string[] { "::" };
            // The hardware ID is the second "::"-separated token of the resource descriptor. For
            // example, "PXI0::5::INSTR" gives "5". Empty entries are dropped, so "::5" splits into
            // one token. That case, and a name with no "::", fall back to using the whole resource
            // name unchanged.
            string[] hwIDSplitArray = Session.ResourceDescriptor.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
            if (hwIDSplitArray.Length > 1)
            {
                _hwID = new StringBuilder(hwIDSplitArray[1]);
            }
            else
            {
                _hwID = new StringBuilder(Session.ResourceDescriptor);
            }
            //Initialize  status object
            _status = new Status(_hwID, _ingotInterface, this.Session.InitOptions.SimulationEnabled);

            // The chassis count is not checked here. A missing chassis is handled through the
            // error codes of the following ingGetChassisInfo call.
            uint numChassis = 0;
            err = (ingIOLib.IngotInterface.Error)_ingotInterface.ingSearchForAttachedChassis(out numChassis);
            if (err != ingIOLib.IngotInterface.Error.NONE)
            {
                throw new KtPUsbChassisException("Error enumerating chassis.");
            }
            //This has to be done here to make sure the structure is initialized
            StringBuilder serialBuf = new StringBuilder("", (int)ingIOLib.IngotInterface.StringSize.SERIAL_NUMBER);
            StringBuilder vendorBuf = new StringBuilder("", (int)ingIOLib.IngotInterface.StringSize.VENDOR_NAME);
            StringBuilder modelBuf = new StringBuilder("", (int)ingIOLib.IngotInterface.StringSize.MODEL_NUMBER);
            uint vendorID, productID;

            err = (ingIOLib.IngotInterface.Error)_ingotInterface.ingGetChassisInfo(_hwID, serialBuf, vendorBuf, modelBuf, out vendorID, out productID);
            // FPGA_NOT_RUNNING does not abort initialization. The serial number and model are
            // still recorded, and only the PXI module query below is skipped. Any other error
            // throws.
            if ((err != ingIOLib.IngotInterface.Error.NONE) && (err != ingIOLib.IngotInterface.Error.FPGA_NOT_RUNNING))
            {
                //Throws specific managed exceptions to signal the driver something is wrong
                //It is derived from the base Exception class. The user can catch this exception
                //and then obtain HRESULT errors with the IVI base class.
                if (err == ingIOLib.IngotInterface.Error.CHASSIS_NOT_FOUND)
                {
                    throw new KtPUsbChassisException("Specified chassis not found. Please ensure that the USB cable is connected to both the PC and the instrument chassis.");
                }
                else if (err == ingIOLib.IngotInterface.Error.READ_FAILURE)
                {
                    throw new KtPUsbChassisException("USB communication error with the instrument chassis. Before contacting Keysight customer support, ensure that the USB cable is connected to both the PC and the instrument chassis.");
                }
                else if (err == ingIOLib.IngotInterface.Error.DATA_STRUCTURE_NOT_INITIALIZED)
                {
                    throw new KtPUsbChassisException("Chassis configuration data is invalid or uninitialized. Please contact Keysight customer support.");
                }
                else
                {
                    throw new KtPUsbChassisException(ERROR_IO_API);
                }
            }

            // These values are also recorded when the FPGA is not running. The identity and HostID
            // read them from the session later.
            Session.InstrumentSerialNumber = serialBuf.ToString();
            Session.InstrumentModel = modelBuf.ToString();

            //Check FW revision
            bool fwUpToDate = System.FwUpToDate;

            //If the fpga is not running these functions will throw an exception
            //so only call them if we need to
            if (err != ingIOLib.IngotInterface.Error.FPGA_NOT_RUNNING)
            {//Get PXI bus info
                // The module count is only filled when the FPGA is running. After FPGA_NOT_RUNNING
                // it keeps its previous value, which is zero on a new instance.
                err = (ingIOLib.IngotInterface.Error)_ingotInterface.ingGetNumPXIModules(_hwID, out _numPxiModules);
                if (err != ingIOLib.IngotInterface.Error.NONE)
                {
                    throw new KtPUsbChassisException("USB communication error with the instrument chassis. Before contacting Keysight customer support, ensure that the USB cable is connected to both the PC and the instrument chassis.");
                }
            }
        }

        private void CloseIngotIO()
        {
            // Only the interface reference is dropped. _hwID and _status keep their old objects
            // until the next initialization replaces them.
            _ingotInterface = null;
        }

        /// <summary>Polls the instrument for errors when instrument status querying is enabled.</summary>
        protected override void PollInstrumentErrors()
        {
            if (this.Session.InitOptions.QueryInstrumentStatusEnabled && Session.InitOptions.SimulationEnabled)
            {
                return;
            }

        }

        /// <summary>
        /// This method is for internal drivers variables initialization.
        /// </summary>
        internal void ResetVars()
        {
        }

        /// <summary>
        /// This method is for internal drivers variables finalization.
        /// </summary>
        internal void FinalConstruct()
        {
        }

        internal double[] GetSimArrayDouble(int elements)
        {
            // Returns elements zeros for simulated reads. A negative count throws
            // OverflowException when the array is created. Zero gives an empty array.
            double[] arr = new double[elements];

            for (int i = 0; i < elements; i++)
            {
                arr[i] = 0.0;
            }
            return arr;
        }

        internal int[] GetSimArrayInt(int elements)
        {
            int[] arr = new int[elements];

            for (int i = 0; i < elements; i++)
            {
                arr[i] = 0;
            }
            return arr;
        }

        internal byte[] GetSimArrayByte(int elements)
        {
            byte[] arr = new byte[elements];

            for (int i = 0; i < elements; i++)
            {
                arr[i] = 0;
            }
            return arr;
        }

        internal bool[] GetSimArrayBool(int elements, bool val)
        {
            // Every element gets val. This lets simulated boolean arrays read all true or all
            // false.
            bool[] arr = new bool[elements];

            for (int i = 0; i < elements; i++)
            {
                arr[i] = val;
            }
            return arr;
        }

        internal string[] GetSimArrayString(int elements, string val)
        {
            // Every element refers to the same val string. A null val gives an array of nulls.
            string[] arr = new string[elements];

            for (int i = 0; i < elements; i++)
            {
                arr[i] = val;
            }
            return arr;
        }

        /// <summary>
        /// Each element is parsed from the name separately. A name that is not a member of TEnum,
        /// or a TEnum that is not an enum, throws ArgumentException. With zero elements nothing is
        /// parsed, so a bad name goes undetected.
        /// </summary>
        internal TEnum[] GetSimArrayEnum<TEnum>(int elements, string enumVal)
        {
            TEnum[] arr = new TEnum[elements];

            for (int i = 0; i < elements; i++)
            {
                arr[i] = (TEnum)Enum.Parse(typeof(TEnum), enumVal);
            }
            return arr;
        }

        internal TimeSpan[] GetSimArrayTimeSpan(int elements)
        {
            TimeSpan[] arr = new TimeSpan[elements];

            for (int i = 0; i < elements; i++)
            {
                arr[i] = TimeSpan.FromSeconds(0.0);
            }
            return arr;
        }

        internal Ivi.Driver.IWaveform<double> GetSimWaveformDouble(int points)
        {
            // The simulated waveform uses a 10 ms interval and holds points zero values.
            IWaveform<double> wfm = new Waveform<double>(PrecisionTimeSpan.FromMilliseconds(10.0));

            double[] values = new double[points];

            for (int i = 0; i < points; i++)
            {
                values[i] = 0.0;
            }

            wfm.PutElements(values);
            return wfm;
        }

        #region IIviDriverOperation Implementation

        /// <summary>
        /// This property gets IVI driver operation specific behavior.
        /// </summary>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        public Ivi.Driver.IIviDriverOperation DriverOperation
        {
            [NimbusCompilerModified]
            get
            {
                Ivi.Driver.IIviDriverOperation value;
                // The disposed check runs inside the lock. Any other locked call on this session
                // then either finishes before disposal or sees it.
                using (AcquireLock())
                {
                    this.CheckDisposed();

                    value = DefaultImplementation.Inherent.DriverOperation;
                }
                return value;
            }
        }
        #endregion

        #region IIviDriverIdentity Implementation
        /// <summary>
        /// This property gets IVI driver identity specific behavior.
        /// </summary>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        public Ivi.Driver.IIviDriverIdentity Identity
        {
            [NimbusCompilerModified]
            get
            {
                Ivi.Driver.IIviDriverIdentity value;
                using (AcquireLock())
                {
                    this.CheckDisposed();
                    value = DefaultImplementation.Inherent.Identity;
                }
                return value;
            }
        }
        #endregion
        #region IIviDriverUtility Implementation

        /// <summary>
        /// This property gets IVI driver utility specific behavior.
        /// </summary>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        public Ivi.Driver.IIviDriverUtility Utility
        {
            [NimbusCompilerModified]
            get
            {
                Ivi.Driver.IIviDriverUtility value;
                using (AcquireLock())
                {
                    this.CheckDisposed();
                    value = DefaultImplementation.Inherent.Utility;
                }
                return value;
            }
        }
        #endregion



        #region IIviDriverOperation Methods

        /// <summary> This method closes the driver
        /// </summary>
        /// <remarks>
        /// This method closes the instrument IO session and unloads the IVI.NET driver.
        /// <para></para>
        /// <para> Note: You must unload the driver in the same application domain in which it was loaded.
        /// Unloading a driver in a different application domain does not free resources allocated to the driver.
        /// </para>
        /// </remarks>
        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        public void Close()
        {
            using (this.AcquireLock())
            {
                CheckDisposed();
                DefaultImplementation.Inherent.Close();
            }
        }
        #endregion
        #region IIviDriverIdentity Members
        /// <summary>
        /// Gets the instrument manufacturer name. Does not trigger I/O.
        /// </summary>
        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        string Ivi.Driver.IIviDriverIdentity.InstrumentManufacturer
        {
            [NimbusCompilerModified]
            get
            {
                // Identity values are fixed in the session during initialization, so these getters
                // read them without the driver lock and without I/O.
                this.CheckDisposed();

                return DefaultImplementation.Inherent.InstrumentManufacturer;
            }
        }

        /// <summary>
        /// Gets the instrument model name. Does not trigger I/O.
        /// </summary>
        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        string Ivi.Driver.IIviDriverIdentity.InstrumentModel
        {
            [NimbusCompilerModified]
            get
            {
                this.CheckDisposed();

                return DefaultImplementation.Inherent.InstrumentModel;
            }
        }

        /// <summary>
        /// Gets the instrument firmware revision. Does not trigger I/O.
        /// </summary>
        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        string Ivi.Driver.IIviDriverIdentity.InstrumentFirmwareRevision
        {
            [NimbusCompilerModified]
            get
            {
                this.CheckDisposed();

                return DefaultImplementation.Inherent.InstrumentFirmwareRevision;
            }
        }

        /// <summary>Gets the short logical identifier of the driver. Does not trigger I/O.</summary>
        /// <value>The short logical identifier of the driver.</value>
        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        string Ivi.Driver.IIviDriverIdentity.Identifier
        {
            [NimbusCompilerModified]
            get
            {
                this.CheckDisposed();
                return DefaultImplementation.Inherent.Identifier;
            }
        }

        /// <summary>Gets the IVI major version number of the driver. Does not trigger I/O.</summary>
        /// <value>The IVI major version number of the driver.</value>
        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        int Ivi.Driver.IIviDriverIdentity.SpecificationMajorVersion
        {
            [NimbusCompilerModified]
            get
            {
                this.CheckDisposed();
                return DefaultImplementation.Inherent.SpecificationMajorVersion;
            }
        }

        /// <summary> Gets the IVI minor version number of the driver. Does not trigger I/O.</summary>
        /// <value> The IVI minor version number of the driver.</value>
        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        int Ivi.Driver.IIviDriverIdentity.SpecificationMinorVersion
        {
            [NimbusCompilerModified]
            get
            {
                this.CheckDisposed();
                return DefaultImplementation.Inherent.SpecificationMinorVersion;
            }
        }

        /// <summary> This method returns an array of supported instrument models for this driver.</summary>
        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        string[] Ivi.Driver.IIviDriverIdentity.GetSupportedInstrumentModels()
        {
            string[] value;
            using (this.AcquireLock())
            {
                this.CheckDisposed();
                value = DefaultImplementation.Inherent.GetSupportedInstrumentModels();
            }
            return value;
        }

        /// <summary> This method returns the IVI.NET group capabilities supported by the driver.</summary>
        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        string[] Ivi.Driver.IIviDriverIdentity.GetGroupCapabilities()
        {
            string[] value;
            using (this.AcquireLock())
            {
                this.CheckDisposed();
                value = DefaultImplementation.Inherent.GetGroupCapabilities();
            }
            return value;
        }
        #endregion
        #region IIviDriverOperation Members

        /// <summary>This event is fired when warnings are found while altering the behavior
        /// of a property or method call. Use this event to create an event handler for
        /// the warning.</summary>
        /// <seealso cref="Ivi.Driver.WarningEventArgs"/>
        [DriverEvent(SuppressPollInstrumentErrors = true)]
        event System.EventHandler<Ivi.Driver.WarningEventArgs> Ivi.Driver.IIviDriverOperation.Warning
        {
            [NimbusCompilerModified]
            add
            {
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    this.Warning += value;
                }
            }
            [NimbusCompilerModified]
            remove
            {
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    this.Warning -= value;
                }
            }
        }

        /// <summary>
        /// This event is fired when value coercion occurs. Use this event to create an event handler for
        /// the value coercion event.
        /// </summary>
        /// <seealso cref="Ivi.Driver.CoercionEventArgs"/>
        [DriverEvent(SuppressPollInstrumentErrors = true)]
        event System.EventHandler<Ivi.Driver.CoercionEventArgs> Ivi.Driver.IIviDriverOperation.Coercion
        {
            [NimbusCompilerModified]
            add
            {
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    this.Coercion += value;
                }
            }
            [NimbusCompilerModified]
            remove
            {
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    this.Coercion -= value;
                }
            }
        }

        /// <summary>
        /// Interchange check warning event. This event is not supported by the Nimbus driver.
        /// </summary>
        [DriverEvent(SuppressPollInstrumentErrors = true)]
        event System.EventHandler<Ivi.Driver.InterchangeCheckWarningEventArgs> Ivi.Driver.IIviDriverOperation.InterchangeCheckWarning
        {
            [NimbusCompilerModified]
            add
            {
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    // Subscribing or unsubscribing always throws, so no handler can ever be
                    // attached to this event.
                    throw ErrorService.OperationNotSupported("IIviDriverOperation", "InterchangeCheckWarning");
                }
            }
            [NimbusCompilerModified]
            remove
            {
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    throw ErrorService.OperationNotSupported("IIviDriverOperation", "InterchangeCheckWarning");

                }
            }
        }
        
        /// <summary>
        /// This property gets the user logical name that was passed into the initialize method.
        /// </summary>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        string Ivi.Driver.IIviDriverOperation.LogicalName
        {
            [NimbusCompilerModified]
            get
            {
                string value;
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    value = DefaultImplementation.Inherent.LogicalName;
                }
                return value;
            }
        }

        /// <summary>This property gets the resource descriptor used to open the I/O session.</summary>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        string Ivi.Driver.IIviDriverOperation.IOResourceDescriptor
        {
            [NimbusCompilerModified]
            get
            {
                string value;
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    value = DefaultImplementation.Inherent.IOResourceDescriptor;
                }
                return value;
            }
        }

        /// <summary>
        /// This property sets and gets if the driver caches property values.
        /// </summary>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        bool Ivi.Driver.IIviDriverOperation.Cache
        {
            [NimbusCompilerModified]
            get
            {
                bool value;
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    value = DefaultImplementation.Inherent.Cache;
                }
                return value;
            }
            [NimbusCompilerModified]
            set
            {
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    DefaultImplementation.Inherent.Cache = value;
                }
            }
        }

        /// <summary>
        /// This property sets and gets the instrument query for instrument errors.
        /// </summary>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        bool Ivi.Driver.IIviDriverOperation.QueryInstrumentStatus
        {
            [NimbusCompilerModified]
            get
            {
                bool value;
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    value = DefaultImplementation.Inherent.QueryInstrumentStatus;
                }
                return value;
            }
            [NimbusCompilerModified]
            set
            {
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    DefaultImplementation.Inherent.QueryInstrumentStatus = value;
                }
            }
        }

        /// <summary>
        /// This property sets and gets if the driver range checks property values.
        /// </summary>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        bool Ivi.Driver.IIviDriverOperation.RangeCheck
        {
            [NimbusCompilerModified]
            get
            {
                bool value;
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    value = DefaultImplementation.Inherent.RangeCheck;
                }
                return value;
            }
            [NimbusCompilerModified]
            set
            {
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    DefaultImplementation.Inherent.RangeCheck = value;
                }
            }
        }
        
        /// <summary>
        /// This property sets and gets if the driver simulates instrument I/O.
        /// </summary>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        bool Ivi.Driver.IIviDriverOperation.Simulate
        {
            [NimbusCompilerModified]
            get
            {
                bool value;
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    value = DefaultImplementation.Inherent.Simulate;
                }
                return value;
            }
            [NimbusCompilerModified]
            set
            {
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    DefaultImplementation.Inherent.Simulate = value;
                }
            }
        }

        /// <summary>
        /// This property gets the IVI Session Factory driver setup string that was passed into the Initialize method.
        /// </summary>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        string Ivi.Driver.IIviDriverOperation.DriverSetup
        {
            [NimbusCompilerModified]
            get
            {
                string value;
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    value = DefaultImplementation.Inherent.DriverSetup;
                }
                return value;
            }
        }

        /// <summary>This method resets interchangeability checking.</summary>
        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        void Ivi.Driver.IIviDriverOperation.ResetInterchangeCheck()
        {
            using (this.AcquireLock())
            {
                this.CheckDisposed();
                DefaultImplementation.Inherent.ResetInterchangeCheck();
            }
        }

        /// <summary>Invalidates all of the driver's cached values.</summary>
        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        void Ivi.Driver.IIviDriverOperation.InvalidateAllAttributes()
        {
            using (this.AcquireLock())
            {
                this.CheckDisposed();
                DefaultImplementation.Inherent.InvalidateAllAttributes();
            }
        }
        #endregion


        #region IIviDriverUtility Methods

        /// <summary>Queries the instrument error queue and returns the error code and error message.</summary>
        /// <returns>
        /// Returns the Error Code and Error Message.
        /// </returns>
        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        Ivi.Driver.ErrorQueryResult Ivi.Driver.IIviDriverUtility.ErrorQuery()
        {
            int errCode;
            string errMsg;
            Ivi.Driver.ErrorQueryResult value;
            using (this.AcquireLock())
            {
                this.CheckDisposed();
                errCode = 0;
                errMsg = MindWorks.Nimbus.NclResources.ErrorQueryNoError;
                if (this.Session.InitOptions.SimulationEnabled)
                {
                    value = new Ivi.Driver.ErrorQueryResult(errCode, errMsg);
                }
                else
                {
                    throw new NotImplementedException();
                }
            }

            return value;
        }

        /// <summary>
        /// Performs an instrument self test and returns the result.
        /// </summary>
        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        Ivi.Driver.SelfTestResult Ivi.Driver.IIviDriverUtility.SelfTest()
        {
            int code;
            string msg;
            Ivi.Driver.SelfTestResult value;
            using (this.AcquireLock())
            {
                this.CheckDisposed();
                code = 0;
                msg = MindWorks.Nimbus.NclResources.SelfTestPassed;
                if (this.Session.InitOptions.SimulationEnabled)
                {
                    value = new Ivi.Driver.SelfTestResult(code, msg);
                }
                else
                {
                    throw new NotImplementedException();
                }
            }

            return value;
        }

        /// <summary>
        /// This method is not supported by the Nimbus driver.
        /// </summary>
        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        void Ivi.Driver.IIviDriverUtility.Disable()
        {
            using (this.AcquireLock())
            {
                this.CheckDisposed();
                if (this.Session.InitOptions.SimulationEnabled)
                {
                }
                else
                {
                    throw new NotImplementedException();
                }
    
                return;
            }
        }

     
        /// <summary>
        /// Resets the instrument to a driver-defined state.
        /// </summary>
        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        void Ivi.Driver.IIviDriverUtility.ResetWithDefaults()
        {
            using (this.AcquireLock())
            {
                this.CheckDisposed();

                ResetVars();             

                // ResetVars runs before this check, so driver variables are reset even when the
                // instrument is not touched. On hardware, reading FwUpToDate queries the chassis.
                // If that query fails it throws, and the reset is not completed. With stale
                // firmware no reset is sent to the chassis.
                if ((this.Session.InitOptions.SimulationEnabled) || (!System.FwUpToDate))
                {
                    return;
                }
                DefaultImplementation.Inherent.ResetWithDefaults();
            }
        }

        /// <summary>
        /// Resets the instrument to a known state.
        /// </summary>
        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        void Ivi.Driver.IIviDriverUtility.Reset()
        {
            using (this.AcquireLock())
            {
                this.CheckDisposed();

                ResetVars();

                // Same gate as ResetWithDefaults. In simulation, or when the firmware needs an
                // update, the reference clock source is left as it is.
                if ((this.Session.InitOptions.SimulationEnabled) || (!System.FwUpToDate))
                {
                    return;
                }

                // On hardware, a reset only restores the reference clock source to Internal. The
                // Source setter writes it to the chassis.
                this.ReferenceClock.Source = RefClockSource.Internal;

            }
        }
        /// <summary>
        /// This method locks the session for exclusive access.
        /// </summary>
        [DriverMethod(Lock = false, SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        Ivi.Driver.IIviDriverLock Ivi.Driver.IIviDriverUtility.Lock()
        {
            // No driver lock is taken here (Lock = false). This call returns the session lock
            // itself, and taking the driver lock first would make it wait on the lock being
            // requested.
            CheckDisposed();
            return DefaultImplementation.Inherent.Lock();
            
        }
        
        /// <summary>
        /// This method locks the session for exclusive access. If you attempt to call this method on a session that has already been locked,
        /// the driver will wait until the lock is released or the call times out.
        /// </summary>
        /// <param name="maxTime">
        /// A PrecisionTimeSpan value that specifies the caller's maximum time to wait to acquire the lock.
        /// </param>
        [DriverMethod(Lock = false,SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        Ivi.Driver.IIviDriverLock Ivi.Driver.IIviDriverUtility.Lock(Ivi.Driver.PrecisionTimeSpan maxTime)
        {
            // As above, this runs without the driver lock. maxTime limits how long the caller
            // waits for another holder to release the session.
            CheckDisposed();
            return DefaultImplementation.Inherent.Lock(maxTime);
        }
        #endregion

        #region IIviComponentIdentity Members
        /// <summary>Gets the instrument description. Does not trigger I/O.</summary>
        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        string Ivi.Driver.IIviComponentIdentity.Description
        {
            [NimbusCompilerModified]
            get
            {
                this.CheckDisposed();
                return DefaultImplementation.Inherent.Description;
            }
        }

        /// <summary>Gets the IVI.NET driver revision number. Does not trigger I/O.</summary>
        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        string Ivi.Driver.IIviComponentIdentity.Revision
        {
            [NimbusCompilerModified]
            get
            {
                this.CheckDisposed();
                return DefaultImplementation.Inherent.Revision;
            }
        }

        /// <summary> Gets the vendor name of the driver developer. Does not trigger I/O.</summary>
        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        string Ivi.Driver.IIviComponentIdentity.Vendor
        {
            [NimbusCompilerModified]
            get
            {
                this.CheckDisposed();
                return DefaultImplementation.Inherent.Vendor;
            }
        }

        #endregion

        #region IKtPUsbChassis Public Members

        /// <summary>The System object Provides access to module level control of the chassis.</summary> 
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        public IKtPUsbChassisSystem System
        {
            [NimbusCompilerModified]
            get
            {
                IKtPUsbChassisSystem value;
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    // The driver object implements this interface itself, so no separate object is
                    // created. The returned reference is this instance and fails its disposed
                    // checks once the driver is disposed.
                    value = this;
                }
                return value;
            }
        }

        /// <summary>Provides access to the readback of external clock and trigger signals.</summary>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        public IKtPUsbChassisExternalSignals ExternalSignals
        {
            [NimbusCompilerModified]
            get
            {
                IKtPUsbChassisExternalSignals value;
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    value = this;
                }
                return value;
            }
        }

        /// <summary>The fans</summary>
        /// <remarks>Provides access to PXI chasis fans controls.</remarks>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        public IKtPUsbChassisFanCollection Fans
        {
            [NimbusCompilerModified]
            get
            {
                IKtPUsbChassisFanCollection value;
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    // Using the greedy getter for the single fan repCap.
                    value = (IKtPUsbChassisFanCollection)this.CollectionStyleRepCaps[typeof(KtPUsbChassisFan)];
                }
                return value;
            }
        }
        /// <summary>Provides access to the Reference Clock settings.</summary>
        /// <remarks>
        /// The ReferenceClock object Provides control of the reference clock settings.
        /// </remarks>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        public IKtPUsbChassisReferenceClock ReferenceClock
        {
            [NimbusCompilerModified]
            get
            {
                IKtPUsbChassisReferenceClock value;
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    value = this;
                }
                return value;
            }
        }

        /// <summary>The temperature sensors</summary>
        /// <remarks>Provides read-only access to the states of the P6001 temperature sensors.
        /// </remarks>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        public IKtPUsbChassisTemperatureSensorCollection TemperatureSensors
        {
            [NimbusCompilerModified]
            get
            {
                IKtPUsbChassisTemperatureSensorCollection value;
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    // Using the greedy getter for the single temperature sensor repCap.
                    value = (IKtPUsbChassisTemperatureSensorCollection)this.CollectionStyleRepCaps[typeof(KtPUsbChassisTemperatureSensor)];
                }
                return value;
            }
        }

        /// <summary>The voltage rails</summary>
        /// <remarks>Provides read-only access to the states of the P6001 monitoring voltages.
        /// </remarks>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        public IKtPUsbChassisVoltageRailCollection VoltageRails
        {
            [NimbusCompilerModified]
            get
            {
                IKtPUsbChassisVoltageRailCollection value;
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    // Using the greedy getter for the single voltage rail repCap.
                    value = (IKtPUsbChassisVoltageRailCollection)this.CollectionStyleRepCaps[typeof(KtPUsbChassisVoltageRail)];
                }
                return value;
            }
        }
        #endregion

        #region IKtPUsbChassisSystem Methods

        /// <summary> Recalls the state of the instrument from the specified location.</summary>
        /// <param name="state">
        /// An Int32 that specifies the the internal state number.
        /// There are 4 internal instrument states.</param>
        /// <remarks> This method recalls the state of the instrument from the specified location.</remarks>
        [DriverMethod]
        [NimbusCompilerModified]
        void IKtPUsbChassisSystem.RecallState(int state)
        {
            using (this.AcquireLock())
            {
                CheckDisposed();
                if (this.Session.InitOptions.SimulationEnabled)
                {
                    PollInstrumentErrors();
                    return;
                }

                throw new NotImplementedException();
            }
        }

        /// <summary>Saves the instrument state to the specified location.</summary>
        /// <param name="state">An Int32 value that specifies the internal state number.
        /// There are 4 internal instrument states.</param>
        [DriverMethod]
        [NimbusCompilerModified]
        void IKtPUsbChassisSystem.SaveState(int state)
        {
            using (this.AcquireLock())
            {
                CheckDisposed();
                if (this.Session.InitOptions.SimulationEnabled)
                {
                    PollInstrumentErrors();
                    return;
                }

                throw new NotImplementedException();
            }
        }
        #endregion

        #region IKtPUsbChassisSystem Properties

        /// <summary>Indicates the serial number of the chassis device.</summary>
        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]        
        [Simulation(SimulationMode.ConstantValue, Default = "Sim0000")] 	
        string IKtPUsbChassisSystem.SerialNumber
        {
            [NimbusCompilerModified]
            get
            {
                // No driver lock is taken here (Lock = false). Only the disposed check runs before
                // the session value is read.
                CheckDisposed();
                
                if (this.Session.InitOptions.SimulationEnabled)
                {
                    // Simulation returns this constant, which is not the serial stored in the
                    // session by identification. On hardware, the value read during initialization
                    // is returned without I/O.
                    return  "Sim0000";
                }

                return this.Session.InstrumentSerialNumber;
            }
        }

        /// <summary>Toggles the chasis' address display LEDs.</summary>
        /// <remarks>
        /// Call this method when the chasis is powered on to locate the chasis (which is housed in a rack) and verify its slot assignment.
        /// </remarks>
        [DriverMethod]
        [NimbusCompilerModified]
        void IKtPUsbChassisSystem.Identify()
        {
            using (this.AcquireLock())
            {
                CheckDisposed();
                if (this.Session.InitOptions.SimulationEnabled)
                {
                    PollInstrumentErrors();
                    return;
                }

                // The chassis blinks ten times: 250 ms on and 250 ms off each time, about 5
                // seconds in total. The driver lock is held throughout, so other calls on this
                // session wait. Each cycle ends with identify switched off.
                for (int i = 0; i < 10; i++)
                {
                    Thread.Sleep(250);
                    _ingotInterface.ingSetChassisIdentify(_hwID, true);
                    Thread.Sleep(250);
                    _ingotInterface.ingSetChassisIdentify(_hwID, false);
                }
                // Polling runs once, after the last identify write, not after each blink.
                PollInstrumentErrors();
            }
        }

        /// <summary>Immediately updates the firmware on the P6001 chasis.</summary>
        /// <remarks>Updates the firmware on the P6001 chasis.</remarks>
        [DriverMethod]
        [NimbusCompilerModified]
        bool IKtPUsbChassisSystem.UpdateFw()
        {
            bool value;
            using (this.AcquireLock())
            {
                CheckDisposed();

                if (this.Session.InitOptions.SimulationEnabled)
                {
                    value = true;
                    PollInstrumentErrors();
                    return value;
                }

                // A nonzero result from the update is reported as false rather than thrown. The
                // caller must check the return value. In simulation the update always reports
                // success.
                if (_ingotInterface.ingUpdateFW(_hwID) != 0)
                {
                    value = false;
                    PollInstrumentErrors();
                    return value;
                }

                value = true;
                PollInstrumentErrors();
            }
            return value;
        }
        #endregion

        #region IKtPUsbChassisSystem Properties
        /// <summary>Returns a unique string that identifies the chassis model, the chassis serial number, 
        /// and the chassis USB address.</summary>
        /// <remarks>
        /// This property is used by the Keysight Programmatic Chassis Control Utility (PCCU).
        /// </remarks>
        [DriverProperty]
        [Simulation(SimulationMode.ConstantValue, Default = "")]	
        string IKtPUsbChassisSystem.HostID
        {
            [NimbusCompilerModified]
            get
            {
                string value;
                using (this.AcquireLock())
                {
                    CheckDisposed();
                    if (this.Session.InitOptions.SimulationEnabled)
                    {
                        value = "";
                        PollInstrumentErrors();
                        return value;
                    }

                    // The format is model, serial number, then "X" followed by the hardware ID.
                    // For example, model P6001A, serial ABC and hardware ID 5 give
                    // "P6001A,ABC,X5". In simulation the value is an empty string instead.
                    value = this.Identity.InstrumentModel + "," + System.SerialNumber + ",X" + _hwID.ToString();
                    PollInstrumentErrors();
                }
                return value;
            }
        }

        /// <summary>
        /// Indicates whether the firmware is up to date.
        /// </summary>
        /// <remarks>
        /// This property indicates if the firmware needs an update.
        /// Use the UpdateFW method to upload the firmware to the chassis
        /// </remarks>
        [DriverProperty]
        [Simulation(SimulationMode.ConstantValue, Default = "True")]
        bool IKtPUsbChassisSystem.FwUpToDate
        {
            [NimbusCompilerModified]
            get
            {
                bool value;
                using (this.AcquireLock())
                {
                    CheckDisposed();
                    if (this.Session.InitOptions.SimulationEnabled)
                    {
                        // The parsed string matches the Simulation attribute's default. The two
                        // must be kept in step.
                        value = Convert.ToBoolean("True");
                        PollInstrumentErrors();
                        return value;
                    }

                    // Any nonzero return means the firmware check failed. In that case the
                    // property throws instead of returning, and value is used only after a zero
                    // return.
                    if ((_ingotInterface.ingFWUpToDate(_hwID, out value)) != 0)
                    {
                        throw new KtPUsbChassisException("Error checking chassis firmware revision.");
                    }
                    PollInstrumentErrors();
                }
                return value;
            }
        }

        /// <summary>Specifies whether the Power-on state is enabled or disabled.</summary>
        /// <value>Specifies whether the Power-on state is enabled or disabled.</value>
        /// <remarks>Enables or disables the chassis to power up with no key press or remote command.
        /// </remarks>
        [DriverProperty]
        [Simulation(SimulationMode.LastValue, Default = "False")]	
        bool IKtPUsbChassisSystem.AutoOn
        {
            [NimbusCompilerModified]
            get
            {
                bool value;
                using (this.AcquireLock())
                {
                    CheckDisposed();
                    if (this.Session.InitOptions.SimulationEnabled)
                    {
                        // In simulation, the getter returns the last value written by the setter
                        // in this session. Before any write it returns False, which matches the
                        // Simulation attribute's default.
                        object val;
                        if (GetCacheValue(out val))
                        {
                            value = (bool)val;
                        }
                        else
                        {
                            value = Convert.ToBoolean("False");
                        }
                        PollInstrumentErrors();
                        return value;
                    }
                    // On hardware, each read queries the chassis; the cache is not used.
                    if ((_ingotInterface.ingGetChassisBootOnPowerUp(_hwID, out value)) != 0)
                    {
                        throw new KtPUsbChassisException("Unable to read boot-on-power configuration.");
                    }
                    PollInstrumentErrors();
                }

                return value;
            }
            [NimbusCompilerModified]
            set
            {
                using (this.AcquireLock())
                {
                    CheckDisposed();
                    // In simulation the value is only kept in the driver cache, so a later get
                    // returns it. Nothing is sent to a chassis.
                    if (this.Session.InitOptions.SimulationEnabled)
                    {
                        this.UpdateCacheValue(value);
                        PollInstrumentErrors();
                        return;
                    }
                    if ((_ingotInterface.ingSetChassisBootOnPowerUp(_hwID, value)) != 0)
                    {
                        throw new KtPUsbChassisException("Unable to set boot-on-power configuration.");
                    }
                    PollInstrumentErrors();
                }
            }
        }
        #endregion

        #region IKtPUsbChassisExternalSignals Side Properties
        /// <summary>The clocks and triggers</summary>
        /// <remarks>
        /// In this release only local clocks and triggers on the P6001 chassis are supported.</remarks>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IKtPUsbChassisClockCollection IKtPUsbChassisExternalSignals.Clocks
        {
            [NimbusCompilerModified]
            get
            {
                IKtPUsbChassisClockCollection value;
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    // Using the greedy getter for the single clock repCap.
                    value = (IKtPUsbChassisClockCollection)this.CollectionStyleRepCaps[typeof(KtPUsbChassisClocks)];
                }
                return value;
            }
        }
        #endregion

        #region IKtPUsbChassisExternalSignals Collections
        /// <summary>The trigger ports</summary>
        /// <remarks>Returns an object that allows configuration of the rear panel trigger ports.</remarks>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IKtPUsbChassisTriggerPortCollection IKtPUsbChassisExternalSignals.TriggerPorts
        {
            [NimbusCompilerModified]
            get
            {
                IKtPUsbChassisTriggerPortCollection value;
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    // Using the greedy getter for the single port repCap.
                    value = (IKtPUsbChassisTriggerPortCollection)this.CollectionStyleRepCaps[typeof(KtPUsbChassisTriggerPort)];
                }
                return value;
            }
        }
        #endregion

        #region IKtPUsbChassisReferenceClock Properties
        /// <summary>Indicates if the reference clock is phase locked</summary>
        /// <remarks>
        /// Use this property to determine whether the P6001A chasis PLL module is locked to a reference clock.
        /// </remarks>
        [DriverProperty]
        [Simulation(SimulationMode.ConstantValue, Default = "True")]
        bool IKtPUsbChassisReferenceClock.IsPhaseLocked
        {
            [NimbusCompilerModified]
            get
            {
                bool value;
                using (this.AcquireLock())
                {
                    CheckDisposed();

                    if (this.Session.InitOptions.SimulationEnabled)
                    {
                        // In simulation this is a constant that matches the attribute's default,
                        // whatever the Source setting is.
                        value = Convert.ToBoolean("True");
                        PollInstrumentErrors();
                        return value;
                    }
                    // The RefClkLock status bit reports the alarm, not the lock. It is set when
                    // lock has been lost, so phase-locked is its inverse. Occurred reads the same
                    // bit without inverting it, so these two properties always give opposite
                    // answers on hardware. A set bit stays set until Clear is called, so this
                    // property can report unlocked after lock has come back.
                    value = !(_status.GetStatus(Status.StatusBit.RefClkLock));
                    PollInstrumentErrors();
                }

                return value;
            }
        }

        /// <summary>The 10 MHz reference clock source</summary>
        /// <remarks>The P6001A chasis supports both external and internal 10 MHz references.</remarks>
        [DriverProperty]
        [Simulation(SimulationMode.LastValue, Default = "Internal")]
        RefClockSource IKtPUsbChassisReferenceClock.Source
        {
            [NimbusCompilerModified]
            get
            {
                RefClockSource value;
                using (this.AcquireLock())
                {
                    CheckDisposed();
                    if (this.Session.InitOptions.SimulationEnabled)
                    {
                        object val;
                        if (GetCacheValue(out val))
                        {
                            value = (RefClockSource)val;
                        }
                        else
                        {
                            // In simulation, Internal is returned until the setter stores another
                            // value. This matches the Simulation attribute's default.
                            value = (RefClockSource)Enum.Parse(typeof(RefClockSource), "Internal");
                        }
                        PollInstrumentErrors();
                        return value;
                    }
                    // The library reports true when the external 10 MHz input is selected. That
                    // maps to External, and false maps to Internal. The result is only valid when
                    // the call returns zero.
                    bool externalInput = true;
                    if (_ingotInterface.ingGetExt10MHzRefInputState(_hwID, out externalInput) != 0)
                    {
                        throw new KtPUsbChassisException("Unable to determine reference clock state.");
                    }
                    if (externalInput)
                    {
                        value = RefClockSource.External;
                        PollInstrumentErrors();
                        return value;
                    }
                    else
                    {
                        value = RefClockSource.Internal;
                        PollInstrumentErrors();
                        return value;
                    }
                }
            }
            [NimbusCompilerModified]
            set
            {
                using (this.AcquireLock())
                {
                    CheckDisposed();
                    if (this.Session.InitOptions.SimulationEnabled)
                    {
                        // Simulated writes are stored in the cache so the getter can return them.
                        this.UpdateCacheValue( value );
                        PollInstrumentErrors();
                        return;
                    }
                
                    bool externalInput = false;
                    // Only External maps to true. Internal, and any other value cast to
                    // RefClockSource, selects the internal reference.
                    if (value == RefClockSource.External)
                    {
                        externalInput = true;
                    }

                    if (_ingotInterface.ingSetExt10MHzRefInputState(_hwID, externalInput) != 0)
                    {
                        throw new KtPUsbChassisException("Unable to set reference clock source.");
                    }                    
                    PollInstrumentErrors();
                }
            }
        }

        #endregion

        #region IKtPUsbChassisReferenceClock Sub-Interfaces
        /// <summary>The Reference Clock Alarm Object</summary>
        /// <remarks>Provides control of the Reference Clock Alarm Object</remarks>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        IKtPUsbChassisReferenceClockAlarm IKtPUsbChassisReferenceClock.Alarm
        {
            [NimbusCompilerModified]
            get
            {
                IKtPUsbChassisReferenceClockAlarm value;
                using (this.AcquireLock())
                {
                    this.CheckDisposed();
                    // As with System and ReferenceClock, the alarm interface is this driver
                    // instance.
                    value = this;
                }
                return value;
            }
        }
        #endregion

        #region IKtPUsbChassisReferenceClockAlarm Methods

        /// <summary> Clears specified Alarm</summary>
        /// <remarks>
        /// This command clears the reference clock alarm status.
        /// </remarks>
        [DriverMethod]
        [NimbusCompilerModified]
        void IKtPUsbChassisReferenceClockAlarm.Clear()
        {
            using (this.AcquireLock())
            {
                CheckDisposed();
                if (this.Session.InitOptions.SimulationEnabled)
                {
                    PollInstrumentErrors();
                    return;
                }
                // Clearing RefClkLock also resets what IsPhaseLocked reports. Right after this
                // call, IsPhaseLocked returns true until the status bit is set again.
                _status.ClearStatus(Status.StatusBit.RefClkLock);
                PollInstrumentErrors();
            }
        }
        #endregion

        #region IKtPUsbChassisReferenceClockAlarm Properties

        /// <summary>Indicates if Reference Clock Alarm has occurred.</summary>
        /// <remarks>
        /// Indicates whether the specified alarm has been generated (TRUE) or not (FALSE) as 
        /// determined by the corresponding status bit in the status register.
        /// The Alarm status bit is cleared when the Clear method is called. 
        /// </remarks>
        [DriverProperty]
        [Simulation(SimulationMode.ConstantValue, Default = "True")]
        bool IKtPUsbChassisReferenceClockAlarm.Occurred
        {
            [NimbusCompilerModified]
            get
            {
                bool value;
                using (this.AcquireLock())
                {
                    CheckDisposed();
                    if (this.Session.InitOptions.SimulationEnabled)
                    {
                        // The simulated alarm is a constant true, and Clear does not change it.
                        value = Convert.ToBoolean("True");
                        PollInstrumentErrors();
                        return value;
                    }
                    // This is the same RefClkLock bit that IsPhaseLocked inverts. True means lock
                    // loss was recorded and has not been cleared since. Changing how the bit is
                    // read changes both properties.
                    value = _status.GetStatus(Status.StatusBit.RefClkLock);                 
                    PollInstrumentErrors();
                }

                return value;
            }
        }
        #endregion
    }
}
