/*
 * Sets the enabled state, text colour, icon tint, label and icon visibility of a
 * ScalingImageButton used to change a survey. Both colour lists are read once, when the class is
 * first used, through the activity that is current at that moment.
 */
using Android.Content.Res;
using Android.Views;
using AndroidX.Core.Content;
using Courier.Resources;
using Plugin.CurrentActivity;
namespace Courier.Droid.Views.RouteItemDetails
{
    public static class RouteItemUtils
    {
        private static readonly ColorStateList ButtonTextColor = GetColorStateList(Resource.Color.stopDetailsActionButtonTextColor);
        private static readonly ColorStateList ButtonTextColorDisabled = GetColorStateList(Resource.Color.stopDetailsActionButtonTextColorDisabled);

        public static void EnableSurveyChangeButton(ScalingImageButton surveyChangeButton, bool canChangeSurvey)
        {
            surveyChangeButton.Enabled = canChangeSurvey;

            // One colour list drives both the label colour and the icon tint, so the text and the
            // icon match in either state.
            var stateList = canChangeSurvey ? ButtonTextColor : ButtonTextColorDisabled;
            surveyChangeButton.TextView.SetTextColor(stateList);
            surveyChangeButton.ImageView.ImageTintList = stateList;
        }

        public static void StyleSurveyChangeButton(ScalingImageButton surveyChangeButton, bool hasSurvey)
        {
            surveyChangeButton.TextView.Text = hasSurvey ?
                AppResources.StopDetailsButtonTextChangeSurvey :
                AppResources.StopDetailsButtonTextNoSurvey;

            // Without a survey the icon is Gone and takes no layout space, leaving only the label.
            surveyChangeButton.ImageView.Visibility = hasSurvey ? ViewStates.Visible : ViewStates.Gone;
        }

        private static ColorStateList GetColorStateList(int colorId)
        {
            return ContextCompat.GetColorStateList(CrossCurrentActivity.Current.Activity, colorId);
        }
    }
}
