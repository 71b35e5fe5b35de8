/*
 * Inverse of the non-empty converter for the same test, null or empty ToString(): such values are
 * visible and all others hidden, which, unlike collapsed, keeps their layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PDFCompressor.View.Converter
{
    public class VisibleOnEmptyOrNotNullConverter : IValueConverter
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.ToString() == string.Empty)
            {
                return Visibility.Visible;
            }

            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion Public Methods
    }
}
