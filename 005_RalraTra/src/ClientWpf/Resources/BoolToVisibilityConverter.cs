/*
 * WPF converter that maps a bool to Visible or Collapsed and maps a Visibility back to a bool. The
 * inversion flag is the exclusive-or of the converter parameter and the Negate dependency
 * property, both parsed from "true"/"false" strings, so setting both to true cancels the
 * inversion. A non-bool value converts as false, and a non-Visibility value converts back to
 * false.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RalraTra.ClientWpf.Resources
{
    /// <summary>
    /// Converts bool to Visibilty.
    /// </summary>
    public sealed class BoolToVisibilityConverter : DependencyObject, IValueConverter
    {
        /// <summary>
        /// Register if to negate.
        /// </summary>
        public static readonly DependencyProperty NegateProperty = DependencyProperty.Register("Negate", typeof(string), typeof(BoolToVisibilityConverter), null);

        #region IValueConverter Members
        
        /// <summary>
        /// parameter as bool negate (e.g. "true")
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool paramIfNegate = false;
            // bool.Parse throws for any text other than true or false, ignoring case, e.g. "yes".
            // The string cast throws for a parameter that is not a string.
            if (parameter != null && bool.Parse((string)parameter))
                paramIfNegate = true;
            if (Negate != null && bool.Parse(Negate))
                paramIfNegate = !paramIfNegate;
            bool visible = false;
            if (value is bool)
                visible = (bool)value;
            if (paramIfNegate)
                visible = !visible;
            return visible ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool visible = false;
            if (value is Visibility)
            {
                bool paramIfNegate = false;
                if (parameter != null && bool.Parse((string)parameter))
                    paramIfNegate = true;
                if (Negate != null && bool.Parse(Negate))
                    paramIfNegate = !paramIfNegate;
                // Only Visible counts as visible; Hidden and Collapsed both become false before
                // any negation.
                visible = ((Visibility)value) == Visibility.Visible;
                if (paramIfNegate)
                    visible = !visible;
            }
            return visible;
        }

        #endregion

        public string Negate
        {
            get { return (string)GetValue(NegateProperty); }
            set { SetValue(NegateProperty, value); }
        }
    }
}
