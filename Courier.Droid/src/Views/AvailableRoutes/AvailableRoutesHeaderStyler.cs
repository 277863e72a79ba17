/*
 * Colors a day header's two texts and picks its background state, using one color list for today's
 * header and another for all other days, both loaded once per context.
 */
using Android.Content.Res;
using Android.Widget;
using AndroidX.Core.Content;

namespace Courier.Droid.Views.AvailableRoutes
{
    public class AvailableRoutesHeaderStyler
    {
        private readonly ColorStateList _headerTextColorFirst;
        private readonly ColorStateList _headerTextColor;

        public AvailableRoutesHeaderStyler(Android.Content.Context context)
        {
            _headerTextColorFirst = ContextCompat.GetColorStateList(context, Resource.Color.header_text_color_first);
            _headerTextColor = ContextCompat.GetColorStateList(context, Resource.Color.header_text_color);
        }

        public void Style(LinearLayout headerContainer, TextView headerWeekDay, TextView headerDay, bool today)
        {
            var color = today ? _headerTextColorFirst : _headerTextColor;
            headerWeekDay.SetTextColor(color);
            headerDay.SetTextColor(color);

            // The background drawable picks its look by level, with 0 for today and 1 for other
            // days.
            headerContainer.Background.SetLevel(today ? 0 : 1);
        }
    }
}
