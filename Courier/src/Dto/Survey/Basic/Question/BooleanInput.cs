/*
 * Yes/no question with an optional default; null means none is given.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Question
{
    [ExcludeFromCodeCoverage]
    public class BooleanInput : Input
    {
        public bool? Default { get; set; }
    }
}
