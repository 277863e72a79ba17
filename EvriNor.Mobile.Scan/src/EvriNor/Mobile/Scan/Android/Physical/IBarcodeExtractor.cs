/*
 * Contract for pulling a tag from an intent, returning null when absent.
 */
using Android.Content;
using EvriNor.Mobile.Scan.Models;

namespace EvriNor.Mobile.Scan.Android.Physical
{
    public interface IBarcodeExtractor
    {
        PhysicalTag ExtractScannedBarcode(Intent intent);
    }
}
