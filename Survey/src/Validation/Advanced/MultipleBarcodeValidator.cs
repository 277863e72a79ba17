/*
 * Rejects a mandatory answer holding fewer entries than the input defines barcodes. Non-mandatory
 * answers pass with any count.
 */
using System.Collections.Generic;
using Survey.Exception;
using Survey.Models.Advanced.Question.MultipleBarcode;

namespace Survey.Validation.Advanced;

public class MultipleBarcodeValidator : BaseValidator<MultipleBarcode, IReadOnlyCollection<MultipleBarcodeOption>>
{
    protected override void Validate(MultipleBarcode input, IReadOnlyCollection<MultipleBarcodeOption> value)
    {
        if (input.Mandatory && value.Count < input.Barcodes.Count)
        {
            throw new InputNotSetException(inputId: input.Id, message: "Not all barcodes set for the mandatory input.");
        }
    }
}
