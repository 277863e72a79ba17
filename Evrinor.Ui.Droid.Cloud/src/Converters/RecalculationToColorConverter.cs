/*
 * Maps a recalculation flag to a color: false gives the recalculation_initial resource and true
 * gives recalculation_valid. Both resources are read from the application context on every call.
 */
using System.Drawing;
using System.Globalization;
using Android.App;
using AndroidX.Core.Content;
using MvvmCross.Plugin.Color;

namespace Evrinor.Ui.Droid.Cloud.Converters
{
    public class RecalculationToColorConverter : MvxColorValueConverter<bool>
    {
        private const int InitialColorResource = Resource.Color.recalculation_initial;
        private const int ValidColorResource = Resource.Color.recalculation_valid;

        protected override Color Convert(bool value, object parameter, CultureInfo culture)
        {
            // ContextCompat.GetColor returns a packed ARGB int, and Color.FromArgb(int) unpacks
            // it, keeping the resource's alpha.
            int initialValue = ContextCompat.GetColor(Application.Context, InitialColorResource);
            int validValue = ContextCompat.GetColor(Application.Context, ValidColorResource);

            if (!value)
                return Color.FromArgb(initialValue);
            else
                return Color.FromArgb(validValue);
        }
    }
}
