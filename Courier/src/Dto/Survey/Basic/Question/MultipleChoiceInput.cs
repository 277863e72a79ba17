/*
 * Multiple-choice question with its options, preselected defaults, and an optional integer Min and
 * Max.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Question
{
    [ExcludeFromCodeCoverage]
    public class MultipleChoiceInput : Input
    {
        public List<MultipleChoiceOption> Options { get; set; }
        
        public List<MultipleChoiceOption> Default { get; set; }
        
        public int? Min { get; set; }
        
        public int? Max { get; set; }
    }
}
