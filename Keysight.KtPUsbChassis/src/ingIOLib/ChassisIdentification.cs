/*
 * Stores two unsigned IDs as uppercase hexadecimal text padded to four digits.
 */
using System.Diagnostics.CodeAnalysis;
namespace ingIOLib
{
    public class ChassisIdentification
    {
        public string VID;
        public string PID;
        public ChassisIdentification(uint vid, uint pid)
        {
            // Example: 26 becomes "001A"; values above 0xFFFF keep all their digits.
            VID = vid.ToString("X4");
            PID = pid.ToString("X4");
        }
    }
}
