/*
 * Lets a user enter a duration on a 24-hour time picker and keeps it within the view model's
 * bounds. Each time change becomes a TimeSpan of hours and minutes, is clamped to MinDuration or
 * MaxDuration, and is written to ViewModel.Input. When the value is clamped, the picker is also
 * moved back to the bound. Whenever a view model is attached, the picker is set from its current
 * Input.
 */
using System;
using System.Reactive.Linq;
using Android.Views;
using Android.Widget;
using Courier.ViewModels.Survey.Basic.Question;
using ReactiveUI;

namespace Courier.Droid.Views.Survey.Basic.Question
{
    public class DurationViewHolder : BaseViewHolder<DurationViewModel>
    {
        public DurationViewHolder(ViewGroup parent) : base(parent, Resource.Layout.survey_cell_duration)
        {
            this.WireUpControls();

            SurveyDurationTimePicker.SetIs24HourView(Java.Lang.Boolean.True);
            SurveyDurationTimePicker.Events().TimeChanged
                .Select(timeChanged =>
                    {
                        var timePicked = new TimeSpan(timeChanged.HourOfDay, timeChanged.Minute, 0);

                        // Comparing with a nullable bound gives false when ViewModel or
                        // MinDuration is null, so no clamping happens then. Example: with
                        // MinDuration 0:15, picking 0:05 resets the picker to 0:15 and sends 0:15.
                        if (timePicked < ViewModel?.MinDuration)
                        {
                            SetTimePickerValue(SurveyDurationTimePicker, ViewModel.MinDuration.Value);
                            return ViewModel.MinDuration.Value;
                        }
                        // To not crash on null
                        else if (timePicked > ViewModel?.MaxDuration)
                        {
                            SetTimePickerValue(SurveyDurationTimePicker, ViewModel.MaxDuration.Value);
                            return ViewModel.MaxDuration.Value;
                        }
                        else
                        {
                            return timePicked;
                        }
                    })
                .BindTo(this, x => x.ViewModel.Input);

            // A recycled holder gets a new view model, and the picker then shows that model's
            // stored answer.
            this.WhenAnyValue(x => x.ViewModel)
                .Where(viewModel => viewModel != null)
                .Do(viewModel =>
                {
                    SetTimePickerValue(SurveyDurationTimePicker, viewModel.Input);
                }).Subscribe();
        }

        private static void SetTimePickerValue(TimePicker timePicker, TimeSpan timeSpan)
        {
            timePicker.Hour = timeSpan.Hours;
            timePicker.Minute = timeSpan.Minutes;
        }

        #region Generated Properties

        private TimePicker SurveyDurationTimePicker { get; set; }

        #endregion
    }
}
