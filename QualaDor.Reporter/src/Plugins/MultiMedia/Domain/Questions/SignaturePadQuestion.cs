/*
 * A signature answer held as an array of points; both its text and Validate depend only on whether
 * the array is null, so an empty array counts as signed.
 */
using QualaDor.Reporter.Lib.Core.Domain;

namespace QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions
{
    public class SignaturePadQuestion:ValiditableBaseQuestion<PointFR[]>
    {
        public override string ValueToString()
        {
            if (Value == null)
                return TextSettings.NoSignatureTaken;

            return TextSettings.SignatureTaken;
        }

        public bool Validate()
        {
            return Value != null;
        }
    }
}
