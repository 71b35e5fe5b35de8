/*
 * Binding converter turning a double into an int; any other boxed type fails the cast, and
 * Convert.ToInt32 rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PDFCompressor.View.Converter
{
    public class ToIntConverter : IValueConverter
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToInt32((double) value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion Public Methods
    }
}
