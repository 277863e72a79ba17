/*
 * Immutable pair of an option id and its type. MultipleBarcodeOptionEqualityComparer treats two
 * options as equal when both fields match.
 */
namespace Survey.Models.Advanced.Question.MultipleBarcode
{
    public class MultipleBarcodeOption
    {
        public MultipleBarcodeOption(string id, MultipleBarcodeOptionType type)
        {
            Id = id;
            Type = type;
        }

        public string Id { get; }
        
        public MultipleBarcodeOptionType Type { get; }
    }
}
