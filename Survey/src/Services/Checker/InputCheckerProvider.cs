/*
 * Holds one checker per basic input kind, so the input condition checker can dispatch each
 * condition to the matching checker through a single provider. Every constructor argument is
 * optional; a null argument is replaced by a new default instance, which lets tests swap out a
 * single checker.
 */
using Survey.Services.Checker.Boolean;
using Survey.Services.Checker.Boolean.Interfaces;
using Survey.Services.Checker.DateTime;
using Survey.Services.Checker.DateTime.Interface;
using Survey.Services.Checker.Duration;
using Survey.Services.Checker.Duration.Interface;
using Survey.Services.Checker.Interfaces;
using Survey.Services.Checker.Number;
using Survey.Services.Checker.Text;

namespace Survey.Services.Checker
{
    public class InputCheckerProvider : IInputCheckerProvider
    {
        public InputCheckerProvider(IBooleanConditionChecker booleanConditionChecker = null,
            IDrawingConditionChecker drawingConditionChecker = null,
            IMultipleChoiceConditionChecker multipleChoiceConditionChecker = null,
            ITextConditionChecker textConditionChecker = null,
            IDateTimeConditionChecker dateTimeConditionChecker = null,
            IDurationConditionChecker durationConditionChecker = null,
            IFileConditionChecker fileConditionChecker = null,
            INumberConditionChecker numberConditionChecker = null)
        {
            // The boolean, date-time, duration and number defaults each build their own
            // ValueConditionChecker, so they share no checker instances unless the caller injects
            // them.
            BooleanConditionChecker = booleanConditionChecker ?? new BooleanConditionChecker();
            // The drawing and multiple-choice defaults need no dependencies and decide from the
            // answer alone.
            DrawingConditionChecker = drawingConditionChecker ?? new DrawingConditionChecker();
            MultipleChoiceConditionChecker = multipleChoiceConditionChecker ?? new MultipleChoiceConditionChecker();
            TextConditionChecker = textConditionChecker ?? new TextConditionChecker();
            DateTimeConditionChecker = dateTimeConditionChecker ?? new DateTimeConditionChecker();
            DurationConditionChecker = durationConditionChecker ?? new DurationConditionChecker();
            FileConditionChecker = fileConditionChecker ?? new FileConditionChecker();
            NumberConditionChecker = numberConditionChecker ?? new NumberConditionChecker();
        }

        /// <summary>
        /// The properties are read-only after construction, so the checker set cannot change while
        /// conditions are being evaluated.
        /// </summary>
        public IBooleanConditionChecker BooleanConditionChecker { get; }
        public IDrawingConditionChecker DrawingConditionChecker { get; }
        public IMultipleChoiceConditionChecker MultipleChoiceConditionChecker { get; }
        public ITextConditionChecker TextConditionChecker { get; }
        public IDateTimeConditionChecker DateTimeConditionChecker { get; }
        public IDurationConditionChecker DurationConditionChecker { get; }
        public IFileConditionChecker FileConditionChecker { get; }
        public INumberConditionChecker NumberConditionChecker { get; }
    }
}
