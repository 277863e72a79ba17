/*
 * Checks only whether a drawing answer exists: Present is true for any non-null answer, NotPresent
 * for null, and any other operator gives false.
 */
using Survey.Models.Basic.Condition.Input.Drawing;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker
{
    public class DrawingConditionChecker : IDrawingConditionChecker
    {
        public bool Check(DrawingCondition condition, object answer)
        {
            return condition.DrawingOperator switch
            {
                DrawingOperator.NotPresent => answer == null,
                DrawingOperator.Present => answer != null,
                _ => false
            };
        }
    }
}
