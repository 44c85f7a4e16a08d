using System.Collections;

namespace Keysight.ModularInstruments.Common.Sfp.ControlsSupport
{
    /// <summary>
    /// Orders list items by the text of a named property, in natural order ("9" before "10"),
    /// ascending or descending.
    /// </summary>
    public class GenericSorter : IComparer
    {
        private readonly string mPropertyName;
        private readonly SortDirection mDirection;

        public GenericSorter(string propertyName, SortDirection direction)
        {
            mPropertyName = propertyName;
            mDirection = direction;
        }

        public int Compare(object x, object y)
        {
            int result = SafeNativeMethods.StrCmpLogicalW(Text(x), Text(y));
            return mDirection == SortDirection.Ascending ? result : -result;
        }

        private string Text(object item)
        {
            object value = item == null ? null : item.GetType().GetProperty(mPropertyName).GetValue(item, null);
            return value == null ? string.Empty : value.ToString();
        }
    }
}
