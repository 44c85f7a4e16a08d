/*
 * Holds an empty Helper class whose constructor does nothing.
 */
using Keysight.KtMSwitchFundamentalWrapper;

namespace Keysight.KtMSwitch
{
    class Helper
    {
        public Helper()
        {
        }
    }
}
