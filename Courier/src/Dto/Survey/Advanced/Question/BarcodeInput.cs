/*
 * Barcode question component with optional integer Min and Max limits.
 */
using System.Diagnostics.CodeAnalysis;
using Courier.Dto.Survey.Basic.Question;

namespace Courier.Dto.Survey.Advanced.Question
{
    [ExcludeFromCodeCoverage]
    public class BarcodeInput : Input
    {
        public int? Min { get; set; }
        
        public int? Max { get; set; }
    }
}
