/*
 * Turns a bool into a native platform color. The binding parameter holds two R-G-B triples
 * separated by a semicolon, the first for true and the second for false. A parameter that is
 * missing or malformed, or that holds a number outside 0-255, gives black.
 */
using System;
using System.Drawing;
using System.Globalization;
using QualaDor.Plugins.Logger;
using MvvmCross;
using MvvmCross.Converters;
using MvvmCross.UI;

namespace Evrinor.Ui.Droid.Cloud.Converters
{
    public class BoolToColorValueConverter : MvxValueConverter<bool,object>
    {
        protected override object Convert(bool value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            var nativeColor = Mvx.IoCProvider.Resolve<IMvxNativeColor>();

            if (parameter != null)
            {    
                try
                {
                    string[] parameters = parameter.ToString().Split(';');
                    if (parameters.Length == 2)
                    {
                        // For example, parameter "0-128-0;255-0-0" with value false selects
                        // "255-0-0" and returns red. A non-numeric part throws and is logged
                        // below. A wrong count of parts falls through to black without a log
                        // entry.
                        string[] colorArray = (value ? parameters[0] : parameters[1]).Split('-');
                        if (colorArray.Length == 3)//Coded as R-G-B
                        {
                            int red = System.Convert.ToInt32(colorArray[0]);
                            int green = System.Convert.ToInt32(colorArray[1]);
                            int blue = System.Convert.ToInt32(colorArray[2]);
                            return nativeColor.ToNative(Color.FromArgb(red, green, blue));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Mvx.IoCProvider.Resolve<ILogService>().Info("Cannot convert bool to color " + ex.Message);
                }
            }
            return nativeColor.ToNative(Color.FromArgb(0, 0, 0));
        }
    }
}
