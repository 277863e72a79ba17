/*
 * Answer to a multiple-barcode question that lists each barcode with its result; the base
 * constructor sets its type field to "MultipleBarcodesAnswer".
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Courier.Dto.Survey.Advanced.Question.MultipleBarcode;
using Courier.Dto.Survey.Basic.Answer;
using Newtonsoft.Json;

namespace Courier.Dto.Survey.Advanced.Answer
{
    [ExcludeFromCodeCoverage]
    public class MultipleBarcodesAnswer : Basic.Answer.Answer
    {
        public MultipleBarcodesAnswer(string id, List<MultipleBarcodeOption> values)
        {
            Id = id;
            Values = values;
        }

        /// <summary>
        /// Sent under "values", while the inherited Value stays null.
        /// </summary>
        [JsonProperty(PropertyName = "values")]
        public List<MultipleBarcodeOption> Values { get; set; }
    }
}
