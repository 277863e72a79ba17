/*
 * Treats barcode options as equal when they have the same runtime type, Id and Type. It hashes
 * from the same two fields, so equal options always get equal hashes.
 */
using System.Collections.Generic;
using Survey.Models.Advanced.Question.MultipleBarcode;

namespace Survey.Services.Checker.Advanced.MultipleBarcode
{
    public sealed class MultipleBarcodeOptionEqualityComparer : IEqualityComparer<MultipleBarcodeOption>
    {
        public bool Equals(MultipleBarcodeOption x, MultipleBarcodeOption y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null)) return false;
            if (ReferenceEquals(y, null)) return false;
            // An exact type match is required, so a subclass instance never equals a base instance
            // that has the same values.
            if (x.GetType() != y.GetType()) return false;
            return x.Id == y.Id && x.Type == y.Type;
        }

        public int GetHashCode(MultipleBarcodeOption obj)
        {
            unchecked
            {
                // unchecked lets the multiplication wrap on overflow instead of throwing, and a
                // null Id throws NullReferenceException here.
                return (obj.Id.GetHashCode() * 397) ^ (int)obj.Type;
            }
        }
    }
}
