using System.Linq;

namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// An instance of this interface is created by the driver, and that instance must be returned from the GetInstance() call in the instrument class.  an instance of
    /// the CommonInstrument class is  passed in as a call-back so that the IInstrumentFactory instance can determine what address, and other parameters were passed 
    /// to the driver at construction time
    /// </summary>
    public interface IInstrumentFactory
    {
        /// <summary>
        /// Makes the appropriate decision for instantiating the right driver instance, based upon the parameters in the CommonInstrument class.
        /// </summary>
        /// <param name="gInstr">  Instance of CommonInstrument class that contains context details for how the outside world want the driver to appear.
        /// This is a call-back to the driver so it can create the appropriate instance of IInstr as per the details of class CommonInstrument</param>
        /// <returns>  Instance of the driver instrument that performs all the real work.  Must implement IInstr interface.</returns>
        CommonInstrument CreateInstrument(GenericInstrument gInstr);

    }
}
