/*
 * File-upload question answered with a collection of FileResult values. It holds the allowed
 * extensions, an optional minimum and maximum amount, and an optional maximum size in megabytes,
 * all stored unchecked.
 */
using System.Collections.Generic;

namespace Survey.Models.Basic.Question
{
    public class File : Input<IReadOnlyCollection<FileResult>>
    {
        public File
        (
            string id,
            bool mandatory,
            IReadOnlyCollection<string> extensions,
            int? amountMin,
            int? amountMax,
            int? sizeMegabytesMax
        ) : base(id, mandatory)
        {
            Extensions = extensions;
            AmountMin = amountMin;
            AmountMax = amountMax;
            SizeMegabytesMax = sizeMegabytesMax;
        }

        public IReadOnlyCollection<string> Extensions { get; }

        public int? AmountMin { get; }

        public int? AmountMax { get; }

        public int? SizeMegabytesMax { get; }
    }
}
