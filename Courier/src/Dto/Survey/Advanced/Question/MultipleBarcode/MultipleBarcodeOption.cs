/*
 * One barcode paired with its result, serialized as "barcode" and "result"; used both as a
 * question default and inside the answer.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Courier.Dto.Survey.Advanced.Question.MultipleBarcode
{
    [ExcludeFromCodeCoverage]
    public class MultipleBarcodeOption
    {
        [JsonProperty(PropertyName = "barcode")]
        public string Barcode { get; set; }

        [JsonProperty(PropertyName = "result")]
        public MultipleBarcodeOptionType Result { get; set; }
    }
}
