using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using Keysight.ModularInstruments.Common.Sfp.ccl.Common;
using Keysight.ModularInstruments.Common.Sfp.ControlsSupport;

namespace Keysight.ModularInstruments.Common.Sfp.Controls
{
    /// <summary>
    /// Interaction logic for TextInputInt.xaml
    /// Use for displaying and editing managed int values
    /// </summary>
   public partial class TextInputInt : StackPanel
    {
       /// <summary>
       /// DependencyProperty for the current value
       /// </summary>
       public static readonly DependencyProperty ValueProperty =
           DependencyProperty.Register("Value", typeof(Int32), typeof(TextInputInt),
           new UIPropertyMetadata(0, ValueChangeCallback, ValueCoerceCallback));

       /// <summary>
       /// DependencyProperty for the minimum value
       /// </summary>
       public static readonly DependencyProperty MinProperty =
       DependencyProperty.Register("Min", typeof(Int32), typeof(TextInputInt),
           new UIPropertyMetadata(Int32.MinValue,MinChangeCallback, MinCoerceCallback));

       /// <summary>
       /// DependencyProperty for max value
       /// </summary>
       public static readonly DependencyProperty MaxProperty =
       DependencyProperty.Register("Max", typeof(Int32), typeof(TextInputInt),
           new UIPropertyMetadata(Int32.MaxValue, MaxChangeCallback, MaxCoerceCallback));
       private bool spinControl = false;

        #region

       public TextInputInt()
       {
           // InitializeComponent must run first, because the EditListener setter subscribes on
           // inputInt, which is null until the XAML is loaded.
           this.InitializeComponent();
           //editChangedEventHandle callback registration
           EditListener = this.EditorListener;
       }
      
       /// <summary>
       /// Copies the edited number into Value only when editing ends, so intermediate states do not
       /// reach Value. Setting Value writes the same number back to inputInt through setTheValue. A
       /// dependency property raises no change callback for an unchanged value, so this does not
       /// loop.
       /// </summary>
       private void EditorListener(int state)
       {
           if (state == TextBoxNumber.EDIT_END)
           {
               this.Value = inputInt.Value;
           }
           return;
       }
        #endregion

        #region Public properties 

        /// <summary>
        /// Property for Value dependency property
        /// </summary>
        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        /// <summary>
        /// Callback to Value dependency property changed
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private static void ValueChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            Int32 val = (Int32)e.NewValue;
            TextInputInt tii = source as TextInputInt;
            tii.setTheValue(val);
        }
        /// <summary>
        /// Callback to Value dependency property coerce
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="data"></param>
        /// <returns></returns>
       private static object ValueCoerceCallback(DependencyObject sender, object data)
        {
            // Returns the value unchanged, so Value is not limited to Min and Max here. The limits
            // are only passed on to inputInt.
            Int32 val = (Int32)data;
            return val;
        }
        /// <summary>
        /// Method to actually set the value
        /// </summary>
        /// <param name="val"></param>
        public void setTheValue(int val)
        {
            inputInt.Value = val;
        }

        /// <summary>
        /// Minimum value
        /// </summary>
        public int Min
        {
            get { return (int)GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }

        /// <summary>
        /// Callback to Min dependency property
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private static void MinChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Min starts at Int32.MinValue, and the change callback fires only for a differing
            // value. inputInt therefore receives a Min only once a value other than the current
            // one is assigned.
            Int32 val = (Int32)e.NewValue;
            TextInputInt tii = source as TextInputInt;
            tii.setTheMin(val);
        }
        /// <summary>
        /// Callback to actually set the Min dependency property after coercion
        /// </summary>
        /// <param name="val"></param>
        public void setTheMin(int val)
        {
            inputInt.Min = val;
        }
        /// <summary>
        /// Coerce Min dependency property
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="data"></param>
        /// <returns></returns>
       private static object MinCoerceCallback(DependencyObject sender, object data)
        {
            // Returns the value unchanged. Min is not compared with Max, so a Min above Max is
            // passed on as it is.
            Int32 val = (Int32)data;
            return val;
        }

        /// <summary>
        /// Max value
        /// </summary>
        public int Max
        {
            get { return (int)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        /// <summary>
        /// Callback to max dependency proerty
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private static void MaxChangeCallback(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Max starts at Int32.MaxValue and, like Min, reaches inputInt only when it changes.
            Int32 val = (Int32)e.NewValue;
            TextInputInt tii = source as TextInputInt;
            tii.setTheMax(val);
        }
        /// <summary>
        /// Callback to actually set the max dependency property after coercion
        /// </summary>
        /// <param name="val"></param>
        public void setTheMax(int val)
        {
            inputInt.Max = val;
        }
        /// <summary>
        /// Coerce max dependency property
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private static object MaxCoerceCallback(DependencyObject sender, object data)
         {
             Int32 val = (Int32)data;
             return val;
         }

       /// <summary>
       /// Property set/gets for unit conversions
       /// </summary>
       public List<UnitMultiplier> UnitList
       {
           get { return inputInt.UnitList; }
           set { inputInt.UnitList = value; }
       }

       /// <summary>
       /// Property to set/get the current displayed units
       /// </summary>
       public UnitMultiplier DisplayUnits
       {
           get { return inputInt.DisplayUnits; }
           set
           {
               inputInt.DisplayUnits = value;
               // The unit label shows the multiplier's DisplayUnits text and is set after
               // inputInt, so both show the same units.
               labelUnits.Content = value.DisplayUnits;
           }
       }
       /// <summary>
       /// Property to set the name of the Field.
       /// Only set as this has not been used for get.
       /// </summary>
       public string FieldName
       {
           set
           {
               inputInt.FieldName = value;
               // The same text names the field inside inputInt and is shown as the header label.
               labelHeader.Content = value;
           }
       }

       /// <summary>
       /// Minimum edit width. Will grow to fit text
       /// </summary>
       public double FieldMinWidth
       {
           set { inputInt.MinWidth = value; }
           get { return inputInt.MinWidth; }
       }
       /// <summary>
       /// HasChanged Property
       /// </summary>
       public bool HasChanged
       {
           get { return inputInt.HasChanged; }
           set { inputInt.HasChanged = value; }
       }

       /// <summary>
       /// Area to add callback for EditListener
       /// </summary>
       public TextBoxNumber.EditChangedEventHandler EditListener
       {
           // Uses +=, so each assignment adds another handler and none is ever removed. Handlers
           // assigned from outside run alongside EditorListener, which the constructor adds.
           set { inputInt.EditListener += value; }
       }

       /// <summary>
       /// Flag to show the single logitem spin control or not
       /// </summary>
       public bool ShowSpinControl
       {
           set
           {
               spinControl = value;
               // Collapsed, unlike Hidden, also frees the buttons' layout space.
               if (value)
               {
                   SpinControlButtons.Visibility = Visibility.Visible;
               }
               else
               {
                   SpinControlButtons.Visibility = Visibility.Collapsed;
               }

           }
       }

        #endregion

        #region Control code
       private void Button_Minus_Click(object sender, RoutedEventArgs e)
       {
          // A RepeatButton raises Click repeatedly while held, so each repeat steps the value
          // once.
          inputInt.Decrement();
       }

       private void Button_Plus_Click(object sender, RoutedEventArgs e)
       {
           inputInt.Increment();
       }
 
        #endregion

       private void RepeatButton_Minus_PreviewMouseUp(object sender, MouseButtonEventArgs e)
       {
           // Releasing the mouse ends the run of steps made by repeated Click events.
           inputInt.EndIncrDecr();
       }
       private void RepeatButton_Plus_PreviewMouseUp(object sender, MouseButtonEventArgs e)
       {
           inputInt.EndIncrDecr();
       }
    }
}
