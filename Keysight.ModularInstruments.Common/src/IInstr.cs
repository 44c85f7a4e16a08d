using System.Linq;

namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// This interface is extended by the SfpCommon framework, and implemented by the instrument driver
    /// </summary>
    public interface IInstr
    {
        /// <summary>
        /// Not used by the framework, but it is sometimes handy to expose as part of the About...
        /// </summary>
        string HwRev { get; }

        /// <summary>
        /// Not used by the framework, but it is sometimes handy to expose as part of the About...
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Not used by the framework, but it is sometimes handy to expose as part of the About...
        /// </summary>
        string DriverRev { get; }

        /// <summary>
        /// Not used by the framework, but it is sometimes handy to expose as part of the About...
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Not used by the framework, but it is sometimes handy to expose as part of the About...
        /// </summary>
        string SupportedModels { get; }

        /// <summary>
        /// Not used by the framework, but it is sometimes handy to expose as part of the About...
        /// </summary>
        string InstrumentModel { get; }

        /// <summary>
        /// Not used by the framework, but it is sometimes handy to expose as part of the About...
        /// </summary>
        string SystemOptions { get; }

        /// <summary>
        /// The framework will turn this on when the user clicks the Identify button.  The driver must turn this
        /// off when its identify feature is finished.
        /// </summary>
        bool IsIdentifyEnabled { get; set; }

        /// <summary>
        /// This call will be made by the framework when the driver gets instantiated within the process space.  It is expected the the driver performs
        /// nothing time consuming in this function.  It is intended to just create the third-party objects and/or do any debugging output
        /// </summary>
        void Start();

        /// <summary>
        /// This will be called by the framework in response to the user choosing Configure->Connect, and clicking OK.  The driver should use this
        /// opportunity to Initialize the instrument.  When done, it should turn off the ControlsEnabled flag.  In the event of an error, it should
        /// include an exception throw, so that the framework can output an error balloon.  Note that in the case of the GUI version, this method
        /// will be called from the main UI thread, and thus must return quickly (sub second).  The reason for having this in addition to Start(), is
        /// that the original driver may have implemented more complicated behavior like AID, module and PLL in both Init and in Start.  Now it
        /// can implement module and PLL in Start() , and AID and error handling here.
        /// Options are any options the customer requested for the particular instrument in question
        /// </summary>
        bool Initialize(string address, bool id, bool reset, bool simulation, string[] simModels, string[] slotList, string optional);

        /// <summary>
        /// This will be called in response to the user selecting File->Disconnect.  The driver should consider this to be a signal that the display
        /// thread is going to be shut down.  If the driver has any threads of its own, it should wait for them to terminate.
        /// </summary>
        void Close();

        /// <summary>
        /// Reset the instrument to its default settings.  Note that this can potentially take seconds, and that the main UI thread will be waiting
        /// for this call to return, so keep it tight.  Also, do not catch any errors that may occur, Let it be caught in the framework, and display
        /// to the user.
        /// </summary>
        void Reset();

        /// <summary>
        /// Perform a full Self-Test on the instrument, and return the results to be displayed to the user.  Note that these tests can
        /// take seconds to run, so the main UI thread is going to be waiting for this call to return.  Also, do not catch any errors
        /// that may occur, Let it be caught in the framework, and display to the user.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="message"></param>
        void SelfTest(ref int result, ref string message);

        /// <summary>
        /// Used by Driver Monitor to retrieve any errors than the driver has encountered since last called, and then clear the
        /// list to be ready to store new ones.
        /// </summary>
        /// <param name="count"></param>
        /// <param name="errorCode"></param>
        /// <param name="errorMessage"></param>
        void GetErrors(ref int count, ref int[] errorCode, ref string[] errorMessage);

    }
}
