using System;
using Acr.UserDialogs;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Evrinor.Ui.Droid.Cloud.Utils
{
    public static partial class UIHelper
    {
        /// <summary>
        /// Shows the message in a bar at the bottom of the given view group, with the extra view
        /// (a progress spinner) beside it. A negative duration keeps the bar until the next one
        /// replaces it; otherwise it goes after the duration.
        /// </summary>
        public static void ShowSnackbar(View parent, ToastConfig config, View extraView)
        {
            if (!(parent is ViewGroup group))
                return;

            var previous = group.FindViewById(Resource.Id.snackbar);
            if (previous != null)
                group.RemoveView(previous);

            var bar = new LinearLayout(group.Context) { Id = Resource.Id.snackbar };
            bar.AddView(new TextView(group.Context) { Id = Resource.Id.snackbar_text, Text = config.Message });
            if (extraView != null)
                bar.AddView(extraView);
            group.AddView(bar);

            var millis = (long)config.Duration.TotalMilliseconds;
            if (millis >= 0)
                new Handler(Looper.MainLooper).PostDelayed(() => group.RemoveView(bar), millis);
        }
    }
}
