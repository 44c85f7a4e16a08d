/*
 * Carries driver failures, such as a nonzero status from a chassis hardware call or a missing
 * driver root, using only the standard Exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Keysight.KtPUsbChassis
{
    [Serializable]
    public class KtPUsbChassisException : System.Exception
    {
        public KtPUsbChassisException()
        {
        }

        public KtPUsbChassisException(string message)
            : base(message)
        { }

        public KtPUsbChassisException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        /// <summary>
        /// Lets the serializer rebuild the exception from stored data.
        /// </summary>
        protected KtPUsbChassisException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
