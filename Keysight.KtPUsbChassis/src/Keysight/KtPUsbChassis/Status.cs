/*
 * Caches the chassis status bits read from hardware and answers per-bit queries, either by
 * StatusBit or by repeated-capability name. Each bit comes from the 64-bit word returned by
 * ingGetHardwareStatus, at the position given by its StatusBit value. A query finding the cache
 * more than one second old triggers a fresh read first. ClearStatus forces a bit false only until
 * that next read overwrites it. In simulation mode no hardware read happens, and every bit reports
 * true.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ingIOLib;

namespace Keysight.KtPUsbChassis
{
    internal class Status
    {
        private StringBuilder _chassisID;
        internal IngotInterface _ingotInterface;
        /// <summary>
        /// Indexed by StatusBit; Item1 is the bit's value and Item2, when true, forces a re-read in
        /// GetStatus, though every assignment in this class stores false.
        /// </summary>
        private Tuple<bool, bool>[] statusCache;
        /// <summary>
        /// UTC time of the last GetHardwareStatus call; it starts at DateTime.MinValue, so the
        /// first GetStatus always triggers a read.
        /// </summary>
        private DateTime lastRead;
        private bool simulationMode;
        /// <summary>
        /// Maps repeated-capability names to bits; RefClkLock, M1_2_5V and M1_1_2V have no name
        /// here, so they are reachable only through the StatusBit overloads.
        /// </summary>
        private Dictionary<string, StatusBit> statusMap;

        /// <summary>
        /// Member order is the bit position in the hardware word, from 0 for Fan1 up to 32 for
        /// M4_PXI_3_3V, and the cache holds one entry per member.
        /// </summary>
        public enum StatusBit
        {
            Fan1,
            Fan2,
            Fan3,
            Fan4,
            Fan5,
            Fan6,
            Fan7,
            Fan8,
            ChassisTemp,
            RefClkLock,
            M1_5V,
            M1_3_3V,
            M1_1_25V,
            M1_1_0V,
            M1_2_5V,
            M1_1_2V,
            M1_PXI_12V,
            M1_PXI_3_3V,
            M2_5V,
            M2_3_3V,
            M2_1V,
            M2_PXI_12V,
            M2_PXI_3_3V,
            M3_5V,
            M3_3_3V,
            M3_1V,
            M3_PXI_12V,
            M3_PXI_3_3V,
            M4_5V,
            M4_3_3V,
            M4_1V,
            M4_PXI_12V,
            M4_PXI_3_3V
        }

        /// <summary>
        /// Lookups are exact and case-sensitive; a name missing from this table makes the string
        /// overloads throw KeyNotFoundException.
        /// </summary>
        private void BuildStatusMap()
        {
            this.statusMap = new Dictionary<string, StatusBit>();
            this.statusMap["Fan1"] = StatusBit.Fan1;
            this.statusMap["Fan2"] = StatusBit.Fan2;
            this.statusMap["Fan3"] = StatusBit.Fan3;
            this.statusMap["Fan4"] = StatusBit.Fan4;
            this.statusMap["Fan5"] = StatusBit.Fan5;
            this.statusMap["Fan6"] = StatusBit.Fan6;
            this.statusMap["Fan7"] = StatusBit.Fan7;
            this.statusMap["Fan8"] = StatusBit.Fan8;
            this.statusMap["TS1"] = StatusBit.ChassisTemp;
            this.statusMap["B1_1_0"] = StatusBit.M1_1_0V;
            this.statusMap["B1_1_25"] = StatusBit.M1_1_25V;
            this.statusMap["B1_3_3"] = StatusBit.M1_3_3V;
            this.statusMap["B1_5_0"] = StatusBit.M1_5V;
            this.statusMap["M1_12_0"] = StatusBit.M1_PXI_12V;
            this.statusMap["M1_3_3"] = StatusBit.M1_PXI_3_3V;
            this.statusMap["B2_1_0"] = StatusBit.M2_1V;
            this.statusMap["B2_3_3"] = StatusBit.M2_3_3V;
            this.statusMap["B2_5_0"] = StatusBit.M2_5V;
            this.statusMap["M2_12_0"] = StatusBit.M2_PXI_12V;
            this.statusMap["M2_3_3"] = StatusBit.M2_PXI_3_3V;
            this.statusMap["B3_1_0"] = StatusBit.M3_1V;
            this.statusMap["B3_3_3"] = StatusBit.M3_3_3V;
            this.statusMap["B3_5_0"] = StatusBit.M3_5V;
            this.statusMap["M3_12_0"] = StatusBit.M3_PXI_12V;
            this.statusMap["M3_3_3"] = StatusBit.M3_PXI_3_3V;
            this.statusMap["B4_1_0"] = StatusBit.M4_1V;
            this.statusMap["B4_3_3"] = StatusBit.M4_3_3V;
            this.statusMap["B4_5_0"] = StatusBit.M4_5V;
            this.statusMap["M4_12_0"] = StatusBit.M4_PXI_12V;
            this.statusMap["M4_3_3"] = StatusBit.M4_PXI_3_3V;
        }
        public Status(StringBuilder chassisID, IngotInterface ingInterface, bool simulation)
        {
            this.BuildStatusMap();
            _chassisID = chassisID;
            _ingotInterface = ingInterface;
            // 33 equals the number of StatusBit members, so adding a member without enlarging this
            // array makes indexing throw.
            statusCache = new Tuple<bool, bool>[33];
            this.simulationMode = simulation;
            // Outside simulation the entries stay null until the first hardware read, which the
            // first GetStatus performs because lastRead still holds its default.
            if (simulation == true)
            {
                foreach (var t in System.Enum.GetValues(typeof(Status.StatusBit)))
                {
                    statusCache[(int)t] = Tuple.Create(true, false);
                }
            }
        }

        public bool Initialize()
        {
            GetHardwareStatus();
            return true;
        }

        private void GetHardwareStatus()
        {
            // The timestamp is set before the simulation check, so simulated calls also restart
            // the one-second window.
            lastRead = DateTime.UtcNow;
            ulong statusBits = 0x00000000;
            if (simulationMode)
            {
                return;
            }
            _ingotInterface.ingGetHardwareStatus(_chassisID, out statusBits);
            foreach (var t in System.Enum.GetValues(typeof(Status.StatusBit)))
            {
                // Takes bit t of the word: for example, with statusBits 0x400 only t = 10, M1_5V,
                // yields true.
                bool statusBitValue = Convert.ToBoolean((statusBits >> (int)t) & 0x00000001);
                statusCache[(int)t] = Tuple.Create(statusBitValue, false);
            }
        }

        /// <summary>
        /// The cleared value holds until the next hardware read replaces it with the bit's live
        /// value.
        /// </summary>
        public void ClearStatus(StatusBit sb)
        {
            statusCache[(int)sb] = Tuple.Create(false, false);
        }

        public void ClearStatus(String RepCapName)
        {
            int statusBit = (int)statusMap[RepCapName];
            statusCache[statusBit] = Tuple.Create(false, false);
        }

        public bool GetStatus(StatusBit sb)
        {
            // The short-circuit order matters: a stale cache is refreshed before Item2 is read, so
            // a null entry from before the first read is never dereferenced.
            if (((DateTime.UtcNow - lastRead).TotalSeconds > 1) || (statusCache[(int)sb].Item2))
            {
                GetHardwareStatus();
            }
            if (statusCache[(int)sb].Item1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool GetStatus(String RepCapName)
        {
            int statusBit = (int)statusMap[RepCapName];
            if (((DateTime.UtcNow - lastRead).TotalSeconds > 1) || (statusCache[statusBit].Item2))
            {
                GetHardwareStatus();
            }
            if (statusCache[(int)statusMap[RepCapName]].Item1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

}
