using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Courier.Dto
{
    /// <summary>
    /// How a unit's tag is read.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TagTypeDto
    {
        Barcode,
        Nfc,
        Ble
    }
}
