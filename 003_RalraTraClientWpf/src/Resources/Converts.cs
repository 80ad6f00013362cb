/*
 * Provides two WPF binding converters. One maps a bool to Visible or Collapsed, with optional
 * inversion from the converter parameter and from its Negate property, and maps back. The other
 * maps a bool to one of two colour-name strings and works in one direction only.
 */
namespace RalraTra.ClientWpf.Resources
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public sealed class BoolToVisibilityConverter : DependencyObject, IValueConverter
    {
      /// <summary>
      /// Negate is a dependency property so it can be set or bound in XAML. GetValue and SetValue
      /// need the DependencyObject base.
      /// </summary>
      public static readonly DependencyProperty NegateProperty = DependencyProperty.Register("Negate", typeof(string), typeof(BoolToVisibilityConverter), null);

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         // The two flags combine as exclusive or: a parameter of "True" with Negate "True" cancels
         // out, while either one alone inverts. Text that bool.Parse rejects throws.
         var negate = false;
         if (parameter != null && bool.Parse((string)parameter))
            negate = true;
         if (Negate != null && bool.Parse(Negate))
            negate = !negate;

            // A value that is not a bool, including null, counts as false, so it gives Collapsed
            // unless it is inverted.
            var v = false;
            if (value is bool)
                v = (bool) value;
         if (negate)
            v = !v;
         return v ? Visibility.Visible : Visibility.Collapsed;
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         // A value that is not a Visibility returns false without applying negation. Hidden counts
         // as not visible.
         bool result = false;
         if (value is Visibility)
         {
            var negate = false;
            if (parameter != null && bool.Parse((string)parameter))
               negate = true;
            if (Negate != null && bool.Parse(Negate))
               negate = !negate;

            result = ((Visibility)value) == Visibility.Visible;
            if (negate)
               result = !result;
         }
         return result;
      }

      public string Negate
      {
         get { return (string)GetValue(NegateProperty); }
         set { SetValue(NegateProperty, value); }
      }
   }


    public sealed class BoolToColorConverter : IValueConverter
    {
        public BoolToColorConverter()
        {
            TrueColor = "Yellow";
            FalseColor = "White";
        }
        public string TrueColor
        {
            get;
            set;
        }
        public string FalseColor
        {
            get;
            set;
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a bool, because a null or any other type makes the cast throw.
            return (((bool)value) == true ? TrueColor : FalseColor);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
