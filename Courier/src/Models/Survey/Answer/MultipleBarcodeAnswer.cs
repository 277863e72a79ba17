using System.Collections.Generic;
using Survey.Models.Advanced.Question.MultipleBarcode;

namespace Courier.Models.Survey.Answer
{
    /// <summary>
    /// The result recorded for each barcode of a multiple-barcode question.
    /// </summary>
    public class MultipleBarcodeAnswer : Answer
    {
        public MultipleBarcodeAnswer(string id, IReadOnlyCollection<MultipleBarcodeOption> values) : base(id)
        {
            Values = values;
        }

        public IReadOnlyCollection<MultipleBarcodeOption> Values { get; }
    }
}
