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
        Damaged,
        // Other names the apps use: a barcode scanned in the app (Web) or handed back by the
        // scanning screen (Added) is Scanned, one not found is Manco.
        Web = Scanned,
        Added = Scanned,
        NotFound = Manco
    }
}
