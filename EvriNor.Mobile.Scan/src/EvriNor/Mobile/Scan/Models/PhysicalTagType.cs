/*
 * Kinds of physical tag; the scanners here only create Barcode.
 */
namespace EvriNor.Mobile.Scan.Models
{
    public enum PhysicalTagType
    {
        Barcode,
        Nfc,
        Ble
    }
}
