/*
 * Multiple-barcode question listing the barcodes involved, with optional preset barcode results as
 * Default.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Courier.Dto.Survey.Basic.Question;

namespace Courier.Dto.Survey.Advanced.Question.MultipleBarcode
{
    [ExcludeFromCodeCoverage]
    public class MultipleBarcodesInput : Input
    {
        public List<string> Barcodes { get; set; }

        public List<MultipleBarcodeOption> Default { get; set; }
    }
}
