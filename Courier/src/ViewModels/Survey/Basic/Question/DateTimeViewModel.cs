/*
 * Presents a date/time question, copying the kind, optional bounds and default from the model; the
 * answer starts at the default or, without one, the current UTC time.
 */
using Courier.ViewModels;
using System;
using DateTime = Survey.Models.Basic.Question.DateTime;

namespace Courier.ViewModels.Survey.Basic.Question
{
    public class DateTimeViewModel :
        BaseQuestionViewModel,
        global::Survey.Presentation.Interfaces.IComponentPresentation<DateTimeOffset>
    {
        public DateTimeViewModel(DateTime dateTime)
            : base(dateTime)
        {
            Kind = dateTime.Kind;
            MinDateUtc = dateTime.Min;
            MaxDateUtc = dateTime.Max;
            // UtcNow is read once, when the view model is built, not when the answer is later
            // read.
            Input = dateTime.Default ?? DateTimeOffset.UtcNow;
        }

        public global::Survey.Models.Basic.Question.DateTimeInputKind Kind { get; }
        public DateTimeOffset? MinDateUtc { get; }
        public DateTimeOffset? MaxDateUtc { get; }
        public DateTimeOffset Input { get; set; }
    }
}
