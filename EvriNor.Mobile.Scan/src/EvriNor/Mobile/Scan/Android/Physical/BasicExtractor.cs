/*
 * Reads a barcode from the plain "data" string extra of a broadcast intent and wraps it as a
 * barcode tag. It returns null when that extra is missing, empty or only whitespace.
 */
using Android.Content;
using EvriNor.Mobile.Scan.Models;

namespace EvriNor.Mobile.Scan.Android.Physical
{
    public class BasicExtractor : IBarcodeExtractor
    {
        private const string DataStringTag = "data";

        public PhysicalTag ExtractScannedBarcode(Intent intent)
        {
            var barcode = intent.GetStringExtra(DataStringTag);
            if (!string.IsNullOrWhiteSpace(barcode))
            {
                return new PhysicalTag(barcode, PhysicalTagType.Barcode);
            }

            return null;
        }
    }
}
