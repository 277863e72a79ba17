/*
 * Maps a bool to an Android drawable resource id for MvvmCross bindings. Convert checks the
 * parameter in order. A pair of ids is returned as given, and a semicolon-separated string is
 * resolved by reflection on Resource.Drawable. In any other case the two default drawables are
 * used.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using Resource = Evrinor.Droid.Resource;

namespace Evrinor.Ui.Droid.Cloud.Converters
{
    /// <summary>
    /// The parameter is either Tuple&lt;int,int&gt; (true, false) or a string "trueName;falseName"
    /// of Resource.Drawable field names.
    /// </summary>
    public class BoolToDrawableValueConverter : MvxValueConverter<bool,int>
    {
        private const int DefaultFalseDrawable = Resource.Drawable.default_false;
        private const int DefaultTrueDrawable = Resource.Drawable.default_true;

        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            if (parameter != null)
            {
                if (parameter is Tuple<int, int>)
                {
                    Tuple<int, int> tuple = parameter as Tuple<int, int>;
                    if (!value)
                        return tuple.Item2;
                    else
                        return tuple.Item1;
                }
                else if (parameter is string)
                {
                    string[] parameters = parameter.ToString().Split(';');
                    // A string with fewer than two parts, such as "icon_on", skips reflection and
                    // falls through to the defaults. Any parts after the second are ignored.
                    if (parameters.Length >= 2)
                    {
                        // An unknown name makes GetField return null, and the call on it throws.
                        // Such exceptions are not caught here.
                        int valueResourceDrawable = (int)typeof(Resource.Drawable).GetField(parameters[0]).GetValue(null);
                        // Both names are looked up before value is checked, so an unknown false
                        // name throws even when value is true.
                        int notValueResourceDrawable = (int)typeof(Resource.Drawable).GetField(parameters[1]).GetValue(null);
                        if (!value)
                            return notValueResourceDrawable;
                        else
                            return valueResourceDrawable;
                    }
                }
            }
            if (!value)
                return DefaultFalseDrawable;
            else
                return DefaultTrueDrawable;
        }
    }
}
