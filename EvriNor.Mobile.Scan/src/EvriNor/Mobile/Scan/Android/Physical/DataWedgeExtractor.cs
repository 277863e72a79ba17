/*
 * Reads a barcode from the DataWedge-specific string extra of a broadcast intent and returns it as
 * a barcode tag. It returns null when that extra is missing, empty or only whitespace.
 */
using Android.Content;
using EvriNor.Mobile.Scan.Models;

namespace EvriNor.Mobile.Scan.Android.Physical
{
    public class DataWedgeExtractor : IBarcodeExtractor
    {
        private const string DataStringTag = "com.motorolasolutions.emdk.datawedge.data_string";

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
