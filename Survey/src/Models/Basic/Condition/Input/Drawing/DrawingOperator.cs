/*
 * Says whether a drawing condition requires a drawing to be absent or present; NotPresent is the
 * default value 0.
 */
namespace Survey.Models.Basic.Condition.Input.Drawing
{
    public enum DrawingOperator
    {
        NotPresent,
        Present
    }
}
