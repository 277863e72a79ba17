/*
 * Condition on a drawing input that carries only the input id and a DrawingOperator, with no value
 * to compare against.
 */
using Survey.Models.Basic.Condition.Input.Interfaces;

namespace Survey.Models.Basic.Condition.Input.Drawing
{
    public class DrawingCondition : IInputCondition
    {
        public DrawingCondition(string inputId, DrawingOperator drawingOperator)
        {
            InputId = inputId;
            DrawingOperator = drawingOperator;
        }
        
        public string InputId { get; }
        
        public DrawingOperator DrawingOperator { get; }
    }
}
