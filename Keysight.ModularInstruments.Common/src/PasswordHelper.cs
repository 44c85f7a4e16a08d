using System.Windows;
using System.Windows.Controls;

namespace Keysight.ModularInstruments.Common.Sfp
{
	public static class PasswordHelper
	{
		// Add the Password Property
		public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordHelper), new FrameworkPropertyMetadata(string.Empty, new PropertyChangedCallback(OnPasswordPropertyChanged)));

		// Add the Attach Property
		public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached("Attach", typeof(bool), typeof(PasswordHelper), new PropertyMetadata(false, new PropertyChangedCallback(Attach)));

		// Add the mIsUpdating Property
		private static readonly DependencyProperty mIsUpdatingProperty = DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordHelper));

		// Add the getter and setter for the Attach property
		public static void SetAttach(DependencyObject dp, bool value)
		{
			dp.SetValue(AttachProperty, value);
		}
		public static bool GetAttach(DependencyObject dp)
		{
			return (bool)dp.GetValue(AttachProperty);
		}

		// Add the getter and setter for the Password Property
		public static string GetPassword(DependencyObject dp)
		{
			return (string)dp.GetValue(PasswordProperty);
		}
		public static void SetPassword(DependencyObject dp, string value)
		{
			dp.SetValue(PasswordProperty, value);
		}

		// Add the getter and setter for the mIsUpdating Property
		private static bool GetIsUpdating(DependencyObject dp)
		{
			return (bool)dp.GetValue(mIsUpdatingProperty);
		}
		private static void SetIsUpdating(DependencyObject dp, bool value)
		{
			dp.SetValue(mIsUpdatingProperty, value);
		}

		// Here we handle the Password Property being changed on the UI level. We have to Unregister and Re-Register the
		// PasswordChanged event handler because during the update the Password Property would update the UI and cause
		// the cursor to think it needs to start back at position 0 every time you enter a charracter.
		private static void OnPasswordPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			PasswordBox passwordBox = sender as PasswordBox;

			if (passwordBox != null)
			{
				// The handler is removed while the box is written, so assigning Password does not
				// raise PasswordChanged and loop back.
				passwordBox.PasswordChanged -= PasswordChanged;

				// When the change came from typing, the box already holds this value; writing it
				// again would reset the caret to position 0.
				if (!(bool)GetIsUpdating(passwordBox))
				{
					passwordBox.Password = (string)e.NewValue;
				}
				passwordBox.PasswordChanged += PasswordChanged;
			}
		}

		private static void Attach(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			// Assume the sender coming in is the PasswordBox
			PasswordBox passwordBox = sender as PasswordBox;

			// Attaching to anything other than a PasswordBox is ignored.
			if (passwordBox == null)
				return;

			// Detach the handler if necessary
			if ((bool)e.OldValue)
				passwordBox.PasswordChanged -= PasswordChanged;

			// Attach the event handler
			if ((bool)e.NewValue)
				passwordBox.PasswordChanged += PasswordChanged;
		}


		// Here we pick up the PasswordChanged event and update our Property
		private static void PasswordChanged(object sender, RoutedEventArgs e)
		{
			// Local Variable... We are GOOD :)
			PasswordBox passwordBox = sender as PasswordBox;

			// Set a unique flag
			SetIsUpdating(passwordBox, (bool)true);

			// Set the Password with the value from the PasswordBox
			if (passwordBox != null)
			{
				SetPassword(passwordBox, passwordBox.Password);

				// Remove the unique flag
				SetIsUpdating(passwordBox, (bool)false);
			}
		}
	}
}
