namespace Keysight.ModularInstruments.Common.Sfp.ccl.Common
{
	/// <summary>
	/// The platforms on which we run.
	/// </summary>
	/// <remarks>
	/// Note that the SfpCommon framework SourceSafe versions before 7.2.0 did not include XP, so Oct 31 2011
	/// I manually added it just before the Vista.  The risk here is that the enumeration will renumber in the
	/// build of a version of the driver between those two numbers
	/// </remarks>
	public enum Platform
	{
		/// <summary>
		/// unknown OS
		/// </summary>
		Unknown,
		/// <summary>
		/// Sits between Unknown and Vista, so Vista and Windows7 take values one higher than they
		/// would without it. Stored values must be read with this same ordering.
		/// </summary>
		XP,
        /// <summary>
        /// The driver is(?) running under Vista
        /// </summary>
		Vista,
        /// <summary>
        /// The driver is(?) running under Windows 7
        /// </summary>
		Windows7
	};

	/// <summary>
	/// SFPs may be displayed either modal or modeless.
	/// </summary>
	public enum DialogDisplayStyle
	{
        /// <summary>
        /// The SFP is shown to the user as a modal window.
        /// </summary>
		Modal,
        /// <summary>
        /// The SFP is shown to the user as a modeless, or conventional, window.
        /// </summary>
		Modeless
	}
}
