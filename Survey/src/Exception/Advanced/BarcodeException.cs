namespace Survey.Exception.Advanced
{
    /// <summary>
    /// Barcode answer error: the scanned barcode is shorter or longer than the input allows.
    /// </summary>
    public class BarcodeException : InputRangeException
    {
        public BarcodeException(
            string inputId,
            RangeViolationType violationType,
            int boundary,
            string message,
            System.Exception innerException)
            : base(inputId, violationType, boundary, message, innerException)
        {
        }
    }
}
