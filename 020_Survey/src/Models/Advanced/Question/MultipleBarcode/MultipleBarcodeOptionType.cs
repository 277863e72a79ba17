namespace Survey.Models.Advanced.Question.MultipleBarcode
{
    /// <summary>
    /// Values follow declaration order, so Scanned is 0. Reordering the members changes each
    /// member's numeric value.
    /// </summary>
    public enum MultipleBarcodeOptionType
    {
        Scanned,
        Unscannable,
        Manco,
        Damaged
    }
}
