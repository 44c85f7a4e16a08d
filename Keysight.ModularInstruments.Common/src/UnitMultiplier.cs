namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// This class holds information for viewing/editing a particular value type
    /// such as frequency in GHz or voltage in mV. The DisplayUnits hold the unit 
    /// for the widget which allows editing values such as "GHz" for the frequency widget.
    /// The multipier transforms the displayed value to the base value stored by the class.
    /// </summary>
    public class UnitMultiplier
    {
        #region Constructors

        /// <summary>
        /// Empty units with a multiplier of 1 behave the same as UNIT_NONE.
        /// </summary>
        public UnitMultiplier()
            : this(string.Empty, 1.0)
        {

        }

        public UnitMultiplier(string theUnits)
            : this(theUnits, 1.0)
        {

        }

        /// <summary>
        /// The base value is the displayed value times theMultiplier. For example, 2.5 shown in GHz
        /// stores 2,500,000,000 Hz, and 250 shown in us stores 0.00025 s.
        /// </summary>
        public UnitMultiplier(string theUnits, double theMultiplier)
        {

            DisplayUnits = theUnits;
            Multiplier = theMultiplier;
        }

        #endregion

        #region Define Multipliers

        //
        // Units whose Value get the same value as the Display Value
        //
        public static readonly UnitMultiplier UNIT_NONE = new UnitMultiplier(string.Empty, 1.0);

        //
        // Frequency Units whose Value get transformed from the Display Value
        //
        public static readonly UnitMultiplier UNIT_HZ = new UnitMultiplier("Hz", 1.0);
        /// <summary>
        /// Each frequency step is 1000 times the previous one.
        /// </summary>
        public static readonly UnitMultiplier UNIT_KHZ = new UnitMultiplier("kHz", 1000.0);
        public static readonly UnitMultiplier UNIT_MHZ = new UnitMultiplier("MHz", 1000000.0);
        public static readonly UnitMultiplier UNIT_GHZ = new UnitMultiplier("GHz", 1000000000.0);

        //
        // Time Units whose Value get transformed from the Display Value
        //
        public static readonly UnitMultiplier UNIT_S = new UnitMultiplier("s", 1.0);
        /// <summary>
        /// Each step below the base unit divides by 1000, so 1 ps is 1e-12 s.
        /// </summary>
        public static readonly UnitMultiplier UNIT_MS = new UnitMultiplier("ms", 0.001);
        public static readonly UnitMultiplier UNIT_US = new UnitMultiplier("us", 0.000001);
        public static readonly UnitMultiplier UNIT_NS = new UnitMultiplier("ns", 0.000000001);
        public static readonly UnitMultiplier UNIT_PS = new UnitMultiplier("ps", 0.000000000001);
        
        //
        // Voltage Determinator Units whose Value get transformed from the Display Value
        //
        public static readonly UnitMultiplier UNIT_KV = new UnitMultiplier("kV", 1000.0);
        public static readonly UnitMultiplier UNIT_V = new UnitMultiplier("V", 1.0);
        public static readonly UnitMultiplier UNIT_MV = new UnitMultiplier("mV", 0.001);
        public static readonly UnitMultiplier UNIT_UV = new UnitMultiplier("uV", 0.000001);
        public static readonly UnitMultiplier UNIT_NV = new UnitMultiplier("nV", 0.000000001);
        public static readonly UnitMultiplier UNIT_PV = new UnitMultiplier("pV", 0.000000000001);

        //
        // Power Units whose Value get transformed from the Display Value
        //
        public static readonly UnitMultiplier UNIT_DB = new UnitMultiplier("dB", 1);
        /// <summary>
        /// dB and dBm are logarithmic, so the displayed value is stored unchanged rather than
        /// scaled.
        /// </summary>
        public static readonly UnitMultiplier UNIT_DBM = new UnitMultiplier("dBm", 1);

        //
        // Angle Units whose Value get transformed from the Display Value
        //
        public static readonly UnitMultiplier UNIT_RADS = new UnitMultiplier("rads", 1);
        /// <summary>
        /// Rounded to six significant figures, so 180° stores 3.141594 rather than exactly pi.
        /// </summary>
        public static readonly UnitMultiplier UNIT_DEG = new UnitMultiplier("°", 0.0174533);   // = PI/180

        #endregion

        #region Public Properties
        /// <summary>
        /// The setters are private, so the shared static instances cannot change after
        /// construction.
        /// </summary>
        public string DisplayUnits { get; private set; }

        public double Multiplier { get; private set; }
        #endregion
    }
}
