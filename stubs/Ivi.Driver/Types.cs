// Stand-in for the IVI.NET shared components (Ivi.Driver.dll) of the IVI Foundation: the result
// structs, event arguments, lock type, time span, waveform and exceptions the drivers use.
using System;
using System.Globalization;

namespace Ivi.Driver
{
    public struct ErrorQueryResult
    {
        public ErrorQueryResult(int code, string message)
            : this()
        {
            Code = code;
            Message = message;
        }

        public int Code { get; private set; }
        public string Message { get; private set; }
    }

    public struct SelfTestResult
    {
        public SelfTestResult(int code, string message)
            : this()
        {
            Code = code;
            Message = message;
        }

        public int Code { get; private set; }
        public string Message { get; private set; }
    }

    public class WarningEventArgs : EventArgs
    {
    }

    public class CoercionEventArgs : EventArgs
    {
    }

    public class InterchangeCheckWarningEventArgs : EventArgs
    {
    }

    /// <summary>None gives the session its own lock; AppDomain shares one lock per access key.</summary>
    public enum LockType
    {
        None,
        AppDomain
    }

    /// <summary>A time span kept in microseconds, so sub-tick values such as 0.015 µs survive.</summary>
    public struct PrecisionTimeSpan
    {
        private readonly double microseconds;

        private PrecisionTimeSpan(double microseconds)
        {
            this.microseconds = microseconds;
        }

        public static PrecisionTimeSpan FromMilliseconds(double value)
        {
            return new PrecisionTimeSpan(value * 1000.0);
        }

        public static PrecisionTimeSpan FromMicroseconds(double value)
        {
            return new PrecisionTimeSpan(value);
        }

        /// <summary>The whole milliseconds within the second, 0 to 999, as TimeSpan.Milliseconds.</summary>
        public int Milliseconds
        {
            get { return (int)(Math.Truncate(microseconds / 1000.0) % 1000.0); }
        }

        public double TotalMilliseconds
        {
            get { return microseconds / 1000.0; }
        }

        public override string ToString()
        {
            return TimeSpan.FromTicks((long)(microseconds * 10.0)).ToString("c", CultureInfo.InvariantCulture);
        }
    }

    public class Waveform<T> : IWaveform<T>
    {
        private readonly PrecisionTimeSpan interval;
        private T[] elements = new T[0];

        public Waveform(PrecisionTimeSpan interval)
        {
            this.interval = interval;
        }

        public void PutElements(T[] data)
        {
            elements = (T[])data.Clone();
        }
    }

    public class ValueNotSupportedException : Exception
    {
        public ValueNotSupportedException(string message) : base(message) { }
    }

    public class OperationNotSupportedException : Exception
    {
        public OperationNotSupportedException(string message) : base(message) { }
    }

    public class MaxTimeExceededException : Exception
    {
        public MaxTimeExceededException(string message) : base(message) { }
    }
}
