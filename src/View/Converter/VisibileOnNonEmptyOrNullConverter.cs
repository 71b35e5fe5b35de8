/*
 * Binding converter that collapses an element when its value is null or prints as an empty string
 * and shows it otherwise; a string of spaces is not empty, so it stays visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PDFCompressor.View.Converter
{
    public class VisibileOnNonEmptyOrNullConverter : IValueConverter 
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.ToString() == string.Empty )

            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion Public Methods
    }
}
