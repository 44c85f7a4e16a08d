using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace Keysight.ModularInstruments.Common.Sfp.ccl.Common
{
    /// <summary>
    /// The AcclBackgroundConverter class is a simple converter class.
    /// This class returns a brush based on the value of the ListView index.
    /// </summary>
    public sealed class AcclBackgroundConverter : IValueConverter
    {

        Brush EvenRowBrush;
        Brush OddRowBrush;
        
        private void InitializeBrushes()
        {
            EvenRowBrush = Application.Current.TryFindResource("AcclControlDarkBrush") as Brush;

            if (EvenRowBrush == null)
            {
                EvenRowBrush = Brushes.LightGray;
            }

            OddRowBrush = Application.Current.TryFindResource("AcclAlternativeRowListControlBrush") as Brush;

            if (OddRowBrush == null)
            {
                OddRowBrush = Brushes.Gray;
            }
        }

        /// <summary>
        /// Convert the number to a row of background color choices.
        /// </summary>
        /// <param name="value">list view item whose index in the list view selects the brush.</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Brushes are looked up again on every call, so rows converted after a colour scheme
            // change pick up the new brushes.
            InitializeBrushes();

            var item = (ListViewItem)value;
            // Throws if the item is not inside a ListView. A generator index of -1 gives a
            // remainder of -1 and so returns the odd brush.
            var listView = ItemsControl.ItemsControlFromItemContainer(item) as ListView;
            int index = listView.ItemContainerGenerator.IndexFromContainer(item);
            
            if (index % 2 == 0)
            {
                return EvenRowBrush;
            }

            return OddRowBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
