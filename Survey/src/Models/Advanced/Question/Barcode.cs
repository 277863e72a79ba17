/*
 * Barcode question with a string answer and optional Min and Max bounds, which are stored as given
 * without being compared.
 */
using Survey.Models.Basic.Question;

namespace Survey.Models.Advanced.Question
{
    public class Barcode : Input<string>
    {
        public Barcode(string id, bool mandatory, int? min, int? max) : base(id, mandatory)
        {
            Min = min;
            Max = max;
        }

        public int? Min { get; }

        public int? Max { get; }
    }
}
