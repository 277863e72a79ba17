/*
 * Text question with an optional default, a placeholder, and an integer Min and Max.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Question
{
    [ExcludeFromCodeCoverage]
    public class TextInput : Input
    {
        public string Default { get; set; }

        public int? Min { get; set; }

        public int? Max { get; set; }
        
        public string Placeholder { get; set; }
    }
}
