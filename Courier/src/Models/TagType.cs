/*
 * Lists the three kinds a Tag's Type can take.
 */
namespace Courier.Models
{
    public enum TagType
    {
        Barcode,
        Nfc,
        Ble
    }
}
