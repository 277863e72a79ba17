/*
 * Single access point to the checkers for eight input kinds: boolean, drawing, multiple choice,
 * text, date-time, duration, file and number. Barcode checkers come from
 * IAdvancedInputCheckerProvider instead.
 */
namespace Survey.Services.Checker.Interfaces
{
    public interface IInputCheckerProvider
    {
        IBooleanConditionChecker BooleanConditionChecker { get; }

        IDrawingConditionChecker DrawingConditionChecker { get; }

        IMultipleChoiceConditionChecker MultipleChoiceConditionChecker { get; }

        ITextConditionChecker TextConditionChecker { get; }

        IDateTimeConditionChecker DateTimeConditionChecker { get; }

        IDurationConditionChecker DurationConditionChecker { get; }

        IFileConditionChecker FileConditionChecker { get; }

        INumberConditionChecker NumberConditionChecker { get; }
    }
}
