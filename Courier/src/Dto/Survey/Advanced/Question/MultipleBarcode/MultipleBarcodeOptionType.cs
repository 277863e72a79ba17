using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Courier.Dto.Survey.Advanced.Question.MultipleBarcode
{
    /// <summary>
    /// The result recorded for one barcode, as the server names it.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MultipleBarcodeOptionType
    {
        Scanned,
        Unscannable,
        Manco,
        Damaged
    }
}
