/*
 * Text comparison operators; NotEqual, not Equal, is the default value 0.
 */
namespace Survey.Models.Basic.Condition.Input.Text
{
    public enum TextOperator
    {
        NotEqual,
        Contains,
        NotContains,
        Equal,
        Contained,
        NotContained
    }
}
