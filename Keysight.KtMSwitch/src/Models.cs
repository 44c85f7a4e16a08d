using MindWorks.Nimbus;

namespace Keysight.KtMSwitch
{
    /// <summary>
    /// Model name constants. The 9164 models have 16 inputs and the 9165 models 8; the first
    /// listed is the model a simulated session reports unless DriverSetup names another.
    /// </summary>
    [InstrumentModels(M9164A, M9165A, P9164A, P9165A)]
    internal static class Models
    {
        internal const string M9164A = "M9164A";
        internal const string M9165A = "M9165A";
        internal const string P9164A = "P9164A";
        internal const string P9165A = "P9165A";
    }

    /// <summary>
    /// The kinds of switch channel: a common port, a multiplexer input, or a path through a mux.
    /// </summary>
    public enum ChannelType
    {
        MuxCom,
        MuxInput,
        MuxThruPath
    }

    /// <summary>
    /// The number of wires switched together for one channel.
    /// </summary>
    public enum WireMode
    {
        WireModeOne = 1
    }

    /// <summary>
    /// Path capabilities found by the path search; mapped onto the IVI PathCapability values.
    /// </summary>
    public enum PathCapabilityEnum
    {
        KTMSWITCH_VAL_PATH_AVAILABLE,
        KTMSWITCH_VAL_PATH_EXISTS,
        KTMSWITCH_VAL_PATH_UNSUPPORTED,
        KTMSWITCH_VAL_RSRC_IN_USE,
        KTMSWITCH_VAL_SOURCE_CONFLICT,
        KTMSWITCH_VAL_CHANNEL_NOT_AVAILABLE
    }
}
