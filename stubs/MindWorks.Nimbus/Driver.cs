// Stand-in for the core of the MindWorks Nimbus driver framework, compiled as source into each
// driver assembly (the drivers override its internal members). It opens a session as the
// drivers' constructors document it: options, I/O, identification, model check and reset,
// with the session lock, the per-property value cache and the closed-driver check.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using Ivi.Driver;

namespace MindWorks.Nimbus
{
    /// <summary>A node of the driver tree: the driver itself, a collection or a repeated capability.</summary>
    public abstract class DriverNode
    {
        internal Driver Root { get; set; }

        internal Session Session { get; set; }

        internal virtual void InitNode()
        {
        }

        /// <summary>Takes the session lock; re-entrant on one thread, released on Dispose.</summary>
        internal IDisposable AcquireLock()
        {
            return Root.SessionLock.Acquire();
        }

        internal void CheckDisposed()
        {
            if (Root.IsClosed)
            {
                throw new ObjectDisposedException(Root.GetType().Name, "The driver session has been closed.");
            }
        }

        /// <summary>The driver overrides this; other nodes poll through the driver.</summary>
        protected virtual void PollInstrumentErrors()
        {
            if (Root != this)
            {
                Root.PollInstrumentErrors();
            }
        }

        /// <summary>Reads the last value kept for the calling property of this node.</summary>
        internal bool GetCacheValue(out object value, [CallerMemberName] string property = null)
        {
            return Root.CacheValues.TryGetValue(Tuple.Create(this, property), out value);
        }

        internal void UpdateCacheValue(object value, [CallerMemberName] string property = null)
        {
            Root.CacheValues[Tuple.Create(this, property)] = value;
        }
    }

    public abstract class Driver : DriverNode
    {
        protected Driver()
        {
            Root = this;
            CacheValues = new Dictionary<Tuple<DriverNode, string>, object>();
            DefaultImplementation = new DefaultImplementation(this);
            CollectionStyleRepCaps = new CollectionStyleRepCaps(this);
        }

        internal event EventHandler<WarningEventArgs> Warning;

        internal event EventHandler<CoercionEventArgs> Coercion;

        internal DefaultImplementation DefaultImplementation { get; private set; }

        internal CollectionStyleRepCaps CollectionStyleRepCaps { get; private set; }

        internal Dictionary<Tuple<DriverNode, string>, object> CacheValues { get; private set; }

        internal SessionLock SessionLock { get; private set; }

        internal bool IsClosed { get; private set; }

        protected abstract void CleanupUnmanagedResources();

        protected abstract void InitializeIO();

        internal abstract void CloseIO();

        protected abstract void ClearIO();

        protected abstract void InitializeIdentification();

        /// <summary>
        /// Opens the session. The three numbers are the I/O, lock and self-test timeouts in
        /// milliseconds; the stand-in keeps no timers, so they are not used.
        /// </summary>
        protected void Initialize(string resourceName, bool idQuery, bool reset, string options, LockType lockType,
            string accessKey, int ioTimeoutMs, int lockTimeoutMs, int selfTestTimeoutMs)
        {
            SessionLock = new SessionLock(lockType, accessKey);
            Session = Session.Open(resourceName, options);
            if (Session.InitOptions.SimulationEnabled)
            {
                Session.InstrumentModel = Session.InitOptions.GetDriverSetupValue("Model") ?? InstrumentModelsAttribute.DefaultModel(GetType());
            }

            try
            {
                InitializeIO();
                ClearIO();
                InitializeIdentification();
                if (idQuery && Array.IndexOf(InstrumentModelsAttribute.SupportedModels(GetType()), Session.InstrumentModel) < 0
                    && Array.IndexOf(InstrumentFamiliesAttribute.FamilyMembers(GetType()), Session.InstrumentModel) < 0)
                {
                    throw new InvalidOperationException(string.Format("The instrument model {0} is not supported by this driver.", Session.InstrumentModel));
                }
                if (reset)
                {
                    ((IIviDriverUtility)this).Reset();
                }
            }
            catch
            {
                CloseIO();
                throw;
            }
        }

        /// <summary>Converts the text of a [Simulation] default to a value of the property's type.</summary>
        internal object GetDefaultValueForSimulation(Type type, string text)
        {
            if (type == typeof(PrecisionTimeSpan))
            {
                return PrecisionTimeSpan.FromMilliseconds(TimeSpan.Parse(text, CultureInfo.InvariantCulture).TotalMilliseconds);
            }
            return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        internal void CloseSession()
        {
            CloseIO();
            CleanupUnmanagedResources();
            IsClosed = true;
        }
    }

    /// <summary>The session lock. AppDomain locks with the same access key share one monitor.</summary>
    internal sealed class SessionLock
    {
        private static readonly Dictionary<string, object> Shared = new Dictionary<string, object>();
        private readonly object sync;

        internal SessionLock(LockType lockType, string accessKey)
        {
            if (lockType == LockType.AppDomain && !string.IsNullOrEmpty(accessKey))
            {
                lock (Shared)
                {
                    if (!Shared.TryGetValue(accessKey, out sync))
                    {
                        Shared[accessKey] = sync = new object();
                    }
                }
            }
            else
            {
                sync = new object();
            }
        }

        internal IIviDriverLock Acquire()
        {
            Monitor.Enter(sync);
            return new Held(sync);
        }

        internal IIviDriverLock Acquire(PrecisionTimeSpan maxTime)
        {
            if (!Monitor.TryEnter(sync, TimeSpan.FromMilliseconds(maxTime.TotalMilliseconds)))
            {
                throw new TimeoutException("The driver session could not be locked within the time given.");
            }
            return new Held(sync);
        }

        private sealed class Held : IIviDriverLock
        {
            private object sync;

            internal Held(object sync)
            {
                this.sync = sync;
            }

            public void Dispose()
            {
                if (sync != null)
                {
                    Monitor.Exit(sync);
                    sync = null;
                }
            }
        }
    }
}
