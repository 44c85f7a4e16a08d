/*
 * Implements the IVI inherent interfaces and the identity and utility members of the driver,
 * mostly by forwarding to DefaultImplementation.Inherent. Members take the driver lock and check
 * disposal before forwarding, except those whose attribute sets Lock = false, which only check
 * disposal, and Reset, which delegates. All are marked to suppress instrument-error polling, and
 * none calls PollInstrumentErrors. The utility group has its own logic: error query, self test and
 * disable work only in simulation, and the reset members clear the recorded switch paths before
 * resetting the hardware through instr. The driver-specific properties at the end hand out this
 * same object under other interfaces, or the shared channel collection.
 */
using System;
using Ivi.Driver;
using Ivi.Swtch;
using MindWorks.Nimbus;

namespace Keysight.KtMSwitch
{
    public sealed partial class KtMSwitch : IIviDriver, IIviDriverOperation, IIviDriverIdentity, IIviComponentIdentity, IIviDriverUtility
    {
        #region IIviDriver Properties

        /// <summary>
        /// Returns the inherent operation object while holding the lock; nothing about it is
        /// computed locally.
        /// </summary>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        public IIviDriverOperation DriverOperation
        {
            [NimbusCompilerModified]
            get
            {
                IIviDriverOperation retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    retVal = DefaultImplementation.Inherent.DriverOperation;
                }
                return retVal;
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        public IIviDriverIdentity Identity
        {
            [NimbusCompilerModified]
            get
            {
                IIviDriverIdentity retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    retVal = DefaultImplementation.Inherent.Identity;
                }
                return retVal;
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        public IIviDriverUtility Utility
        {
            [NimbusCompilerModified]
            get
            {
                IIviDriverUtility retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    retVal = DefaultImplementation.Inherent.Utility;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Closing is left to the inherent implementation; nothing in this member touches instr
        /// directly.
        /// </summary>
        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        public void Close()
        {
            using (AcquireLock())
            {
                CheckDisposed();
                DefaultImplementation.Inherent.Close();
            }
        }

        #endregion

        #region IIviDriverIdentity Members

        /// <summary>
        /// Lock = false: the identity strings are read without calling AcquireLock, so only
        /// disposal is checked before forwarding.
        /// </summary>
        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        string IIviDriverIdentity.InstrumentManufacturer
        {
            [NimbusCompilerModified]
            get
            {
                CheckDisposed();
                return DefaultImplementation.Inherent.InstrumentManufacturer;
            }
        }

        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        string IIviDriverIdentity.InstrumentModel
        {
            [NimbusCompilerModified]
            get
            {
                CheckDisposed();
                return DefaultImplementation.Inherent.InstrumentModel;
            }
        }

        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        string IIviDriverIdentity.InstrumentFirmwareRevision
        {
            [NimbusCompilerModified]
            get
            {
                CheckDisposed();
                return DefaultImplementation.Inherent.InstrumentFirmwareRevision;
            }
        }

        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        string IIviDriverIdentity.Identifier
        {
            [NimbusCompilerModified]
            get
            {
                CheckDisposed();
                return DefaultImplementation.Inherent.Identifier;
            }
        }

        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        int IIviDriverIdentity.SpecificationMajorVersion
        {
            [NimbusCompilerModified]
            get
            {
                CheckDisposed();
                return DefaultImplementation.Inherent.SpecificationMajorVersion;
            }
        }

        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        int IIviDriverIdentity.SpecificationMinorVersion
        {
            [NimbusCompilerModified]
            get
            {
                CheckDisposed();
                return DefaultImplementation.Inherent.SpecificationMinorVersion;
            }
        }

        /// <summary>
        /// Unlike the identity properties above, the two list methods do take the lock before
        /// forwarding.
        /// </summary>
        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        string[] IIviDriverIdentity.GetSupportedInstrumentModels()
        {
            string[] retVal;
            using (AcquireLock())
            {
                CheckDisposed();
                retVal = DefaultImplementation.Inherent.GetSupportedInstrumentModels();
            }
            return retVal;
        }

        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        string[] IIviDriverIdentity.GetGroupCapabilities()
        {
            string[] retVal;
            using (AcquireLock())
            {
                CheckDisposed();
                retVal = DefaultImplementation.Inherent.GetGroupCapabilities();
            }
            return retVal;
        }

        #endregion

        #region IIviDriverOperation Members

        /// <summary>
        /// Subscribing and unsubscribing change the class's own Warning event under the lock, so
        /// handlers are added and removed one at a time.
        /// </summary>
        [DriverEvent(SuppressPollInstrumentErrors = true)]
        event EventHandler<WarningEventArgs> IIviDriverOperation.Warning
        {
            [NimbusCompilerModified]
            add
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    Warning += value;
                }
            }
            [NimbusCompilerModified]
            remove
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    Warning -= value;
                }
            }
        }

        /// <summary>
        /// Coercion handlers are kept the same way as Warning handlers, on the class's own event.
        /// </summary>
        [DriverEvent(SuppressPollInstrumentErrors = true)]
        event EventHandler<CoercionEventArgs> IIviDriverOperation.Coercion
        {
            [NimbusCompilerModified]
            add
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    Coercion += value;
                }
            }
            [NimbusCompilerModified]
            remove
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    Coercion -= value;
                }
            }
        }

        /// <summary>
        /// Interchange-check warnings are not offered: adding or removing a handler throws the
        /// not-supported error after the disposal check.
        /// </summary>
        [DriverEvent(SuppressPollInstrumentErrors = true)]
        event EventHandler<InterchangeCheckWarningEventArgs> IIviDriverOperation.InterchangeCheckWarning
        {
            [NimbusCompilerModified]
            add
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    throw ErrorService.OperationNotSupported("IIviDriverOperation", "InterchangeCheckWarning");
                }
            }
            [NimbusCompilerModified]
            remove
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    throw ErrorService.OperationNotSupported("IIviDriverOperation", "InterchangeCheckWarning");
                }
            }
        }

        /// <summary>
        /// LogicalName and IOResourceDescriptor are read-only here and come from the inherent
        /// implementation under the lock.
        /// </summary>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        string IIviDriverOperation.LogicalName
        {
            [NimbusCompilerModified]
            get
            {
                string retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    retVal = DefaultImplementation.Inherent.LogicalName;
                }
                return retVal;
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        string IIviDriverOperation.IOResourceDescriptor
        {
            [NimbusCompilerModified]
            get
            {
                string retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    retVal = DefaultImplementation.Inherent.IOResourceDescriptor;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Cache, QueryInstrumentStatus, RangeCheck and Simulate are stored by the inherent
        /// implementation; reads and writes both go through it under the lock.
        /// </summary>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        bool IIviDriverOperation.Cache
        {
            [NimbusCompilerModified]
            get
            {
                bool retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    retVal = DefaultImplementation.Inherent.Cache;
                }
                return retVal;
            }
            [NimbusCompilerModified]
            set
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    // The new Cache flag is passed on as given; this class keeps no copy of it.
                    DefaultImplementation.Inherent.Cache = value;
                }
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        bool IIviDriverOperation.QueryInstrumentStatus
        {
            [NimbusCompilerModified]
            get
            {
                bool retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    retVal = DefaultImplementation.Inherent.QueryInstrumentStatus;
                }
                return retVal;
            }
            [NimbusCompilerModified]
            set
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    DefaultImplementation.Inherent.QueryInstrumentStatus = value;
                }
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        bool IIviDriverOperation.RangeCheck
        {
            [NimbusCompilerModified]
            get
            {
                bool retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    retVal = DefaultImplementation.Inherent.RangeCheck;
                }
                return retVal;
            }
            [NimbusCompilerModified]
            set
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    DefaultImplementation.Inherent.RangeCheck = value;
                }
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        bool IIviDriverOperation.Simulate
        {
            [NimbusCompilerModified]
            get
            {
                bool retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    retVal = DefaultImplementation.Inherent.Simulate;
                }
                return retVal;
            }
            [NimbusCompilerModified]
            set
            {
                using (AcquireLock())
                {
                    CheckDisposed();
                    DefaultImplementation.Inherent.Simulate = value;
                }
            }
        }

        /// <summary>
        /// DriverSetup is read-only here; the options string given to a constructor goes to
        /// Initialize, and this read returns what the inherent implementation holds.
        /// </summary>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        string IIviDriverOperation.DriverSetup
        {
            [NimbusCompilerModified]
            get
            {
                string retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    retVal = DefaultImplementation.Inherent.DriverSetup;
                }
                return retVal;
            }
        }

        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        void IIviDriverOperation.ResetInterchangeCheck()
        {
            using (AcquireLock())
            {
                CheckDisposed();
                DefaultImplementation.Inherent.ResetInterchangeCheck();
            }
        }

        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        void IIviDriverOperation.InvalidateAllAttributes()
        {
            using (AcquireLock())
            {
                CheckDisposed();
                DefaultImplementation.Inherent.InvalidateAllAttributes();
            }
        }

        #endregion

        #region IIviDriverUtility Members

        /// <summary>
        /// In simulation the query returns code 0 with the resource text
        /// NclResources.ErrorQueryNoError. Outside simulation it is not supported and always
        /// throws, in line with PollInstrumentErrors being empty in the main partial class.
        /// </summary>
        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        ErrorQueryResult IIviDriverUtility.ErrorQuery()
        {
            using (AcquireLock())
            {
                CheckDisposed();
                int errorCode = 0;
                string message = NclResources.ErrorQueryNoError;

                if (Session.InitOptions.SimulationEnabled)
                {
                    return new ErrorQueryResult(errorCode, message);
                }

                throw ErrorService.OperationNotSupported("IIviDriverUtility", "ErrorQuery");
            }
        }

        /// <summary>
        /// In simulation the self test reports code 0 with NclResources.SelfTestPassed without
        /// testing anything; on hardware it throws not supported.
        /// </summary>
        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        SelfTestResult IIviDriverUtility.SelfTest()
        {
            using (AcquireLock())
            {
                CheckDisposed();
                int testCode = 0;
                string message = NclResources.SelfTestPassed;

                if (Session.InitOptions.SimulationEnabled)
                {
                    return new SelfTestResult(testCode, message);
                }

                throw ErrorService.OperationNotSupported("IIviDriverUtility", "SelfTest");
            }
        }

        /// <summary>
        /// Disable does nothing in simulation and is not supported on hardware.
        /// </summary>
        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        void IIviDriverUtility.Disable()
        {
            using (AcquireLock())
            {
                CheckDisposed();
                if (Session.InitOptions.SimulationEnabled)
                {
                    return;
                }

                throw ErrorService.OperationNotSupported("IIviDriverUtility", "Disable");
            }
        }

        /// <summary>
        /// In simulation only the bookkeeping is cleared, since the OpenBank calls made by
        /// DisconnectAll return early there, and instr.reset is skipped. A nonzero reset status
        /// throws after the paths have already been forgotten, and neither branch calls
        /// PollInstrumentErrors.
        /// </summary>
        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        void IIviDriverUtility.ResetWithDefaults()
        {
            using (AcquireLock())
            {
                CheckDisposed();
                // ResetVars forgets the recorded paths, as the hardware reset below opens them.
                ResetVars();

                // instr is null in simulation, so returning here keeps the reset call away from
                // it.
                if (Session.InitOptions.SimulationEnabled)
                {
                    return;
                }

                int nStatus = 0;
                string errMsg = string.Empty;

                nStatus = instr.reset();
                if (nStatus != 0)
                {
                    errMsg = string.Format("Error resetting the module : {0}", nStatus);
                    throw new Exception(errMsg);
                }
            }
        }

        /// <summary>
        /// Delegates through the interface, so the lock and disposal check are taken inside
        /// ResetWithDefaults rather than here.
        /// </summary>
        [DriverMethod(SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        void IIviDriverUtility.Reset()
        {
            // There are no defaults to apply, so a reset is the same as a reset with defaults.
            ((IIviDriverUtility)this).ResetWithDefaults();
        }

        /// <summary>
        /// No AcquireLock here: the lock object comes straight from the inherent implementation,
        /// with only the disposal check in front.
        /// </summary>
        [DriverMethod(Lock = false, SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        IIviDriverLock IIviDriverUtility.Lock()
        {
            CheckDisposed();
            return DefaultImplementation.Inherent.Lock();
        }

        /// <summary>
        /// maxTime is passed unchanged to the inherent Lock overload.
        /// </summary>
        [DriverMethod(Lock = false, SuppressPollInstrumentErrors = true)]
        [NimbusCompilerModified]
        IIviDriverLock IIviDriverUtility.Lock(PrecisionTimeSpan maxTime)
        {
            CheckDisposed();
            return DefaultImplementation.Inherent.Lock(maxTime);
        }

        #endregion

        #region IIviComponentIdentity Members

        /// <summary>
        /// Component identity strings come from the inherent implementation and are read without
        /// the driver lock, like the driver identity values.
        /// </summary>
        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        string IIviComponentIdentity.Description
        {
            [NimbusCompilerModified]
            get
            {
                CheckDisposed();
                return DefaultImplementation.Inherent.Description;
            }
        }

        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        string IIviComponentIdentity.Revision
        {
            [NimbusCompilerModified]
            get
            {
                CheckDisposed();
                return DefaultImplementation.Inherent.Revision;
            }
        }

        [DriverProperty(Lock = false, SuppressPollInstrumentErrors = true)]
        string IIviComponentIdentity.Vendor
        {
            [NimbusCompilerModified]
            get
            {
                CheckDisposed();
                return DefaultImplementation.Inherent.Vendor;
            }
        }

        #endregion

        #region IKtMSwitch Properties

        /// <summary>
        /// System, Route and TempatureStability all return this object; each property only narrows
        /// it to one interface, so a cast reaches every other interface too.
        /// </summary>
        [DriverProperty(SuppressPollInstrumentErrors = true)]
        public IKtMSwitchSystem System
        {
            [NimbusCompilerModified]
            get
            {
                IKtMSwitchSystem retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    retVal = this;
                }
                return retVal;
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        public IKtMSwitchChannelCollection Channels
        {
            [NimbusCompilerModified]
            get
            {
                IKtMSwitchChannelCollection retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    // Fetches the collection registered for KtMSwitchChannel in
                    // CollectionStyleRepCaps; IIviSwtch.Channels returns the same entry, cast to
                    // the IVI collection type.
                    retVal = (IKtMSwitchChannelCollection)CollectionStyleRepCaps[typeof(KtMSwitchChannel)];
                }
                return retVal;
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        public IKtMSwitchRoute Route
        {
            [NimbusCompilerModified]
            get
            {
                IKtMSwitchRoute retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    // CloseChannel, GetBankState, IsChannelClosed, OpenAll and OpenBank are
                    // implemented on this class, so the route object is simply this.
                    retVal = this;
                }
                return retVal;
            }
        }

        [DriverProperty(SuppressPollInstrumentErrors = true)]
        public IKtMSwitchTempatureStability TempatureStability
        {
            [NimbusCompilerModified]
            get
            {
                IKtMSwitchTempatureStability retVal;
                using (AcquireLock())
                {
                    CheckDisposed();
                    // Served by ResetTemperatureControl and IsTemperatureStabilized on this same
                    // class.
                    retVal = this;
                }
                return retVal;
            }
        }

        #endregion
    }
}
