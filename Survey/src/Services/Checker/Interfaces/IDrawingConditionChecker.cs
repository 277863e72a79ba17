/*
 * Decides a drawing condition; the answer is typed only as object.
 */
using Survey.Models.Basic.Condition.Input.Drawing;

namespace Survey.Services.Checker.Interfaces
{
    public interface IDrawingConditionChecker
    {
        bool Check(
            DrawingCondition condition,
            object answer);
    }
}
