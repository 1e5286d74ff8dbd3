/*
 * Turns a bound file path into a frozen thumbnail image decoded at 200 pixels wide for WPF
 * bindings. A null path or any failure returns UnsetValue, so the binding falls back to its
 * default. Conversion only works one way.
 */
namespace BrineTor.Utils
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;

    internal class BitmapFrameConverter : IValueConverter
    {
        public double DecodePixelWidth { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            FileStream stream = null;
            try
            {
                // A value that is not a string throws here and is caught below, which returns
                // UnsetValue.
                string fileName = (string)value;
                if (fileName != null)
                {
                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.StreamSource = stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                    bitmap.DecodePixelWidth = 200;
                    // OnLoad reads the whole image during EndInit, which lets the stream be
                    // disposed straight after.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                    bitmap.EndInit();
                    // A frozen bitmap can be shared across threads.
                    bitmap.Freeze();
                    bitmap.StreamSource.Dispose();
                    return bitmap;
                }
                return DependencyProperty.UnsetValue;
            }
            catch (Exception)
            {
                // The stream is only non-null if the file opened before the failure.
                if (stream != null)
                    stream.Dispose();
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
