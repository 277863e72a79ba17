/*
 * Photo question with optional, nullable minimum and maximum amounts.
 */
using System.Diagnostics.CodeAnalysis;
using Courier.Dto.Survey.Basic.Question;

namespace Courier.Dto.Survey.Advanced.Question
{
    [ExcludeFromCodeCoverage]
    public class PhotoInput : Input
    {
        public int? AmountMin { get; set; }
        
        public int? AmountMax { get; set; }
    }
}
