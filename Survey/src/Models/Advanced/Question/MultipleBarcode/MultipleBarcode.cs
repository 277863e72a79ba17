/*
 * Models a question whose answer is a collection of MultipleBarcodeOption values. It holds the
 * barcode strings it offers and a preselected collection of the same element type as the answer.
 */
using System.Collections.Generic;
using Survey.Models.Basic.Question;

namespace Survey.Models.Advanced.Question.MultipleBarcode
{
    public class MultipleBarcode : Input<IReadOnlyCollection<MultipleBarcodeOption>>
    {
        public MultipleBarcode(string id, bool mandatory, IReadOnlyCollection<string> barcodes
            , IReadOnlyCollection<MultipleBarcodeOption> @default) : base(id, mandatory)
        {
            Barcodes = barcodes;
            Default = @default;
        }

        public IReadOnlyCollection<string> Barcodes { get; }

        /// <summary>
        /// Has the answer's element type, and null is stored as given.
        /// </summary>
        public IReadOnlyCollection<MultipleBarcodeOption> Default { get; }
    }
}
