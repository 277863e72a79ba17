/*
 * Presents a duration question, copying its optional Min and Max from the model and starting the
 * answer at the model's default or zero.
 */
using System;
using Courier.ViewModels;
using Duration = Survey.Models.Basic.Question.Duration;

namespace Courier.ViewModels.Survey.Basic.Question
{
    public class DurationViewModel :
        BaseQuestionViewModel,
        global::Survey.Presentation.Interfaces.IComponentPresentation<TimeSpan>
    {
        public DurationViewModel(Duration duration)
            : base(duration)
        {
            MinDuration = duration.Min;
            MaxDuration = duration.Max;
            Input = duration.Default ?? TimeSpan.Zero;
        }

        public TimeSpan? MinDuration { get; }
        public TimeSpan? MaxDuration { get; }
        /// <summary>
        /// A plain auto-property without [Reactive], so assigning Input raises no change
        /// notification from this class.
        /// </summary>
        public TimeSpan Input { get; set; }
    }
}
