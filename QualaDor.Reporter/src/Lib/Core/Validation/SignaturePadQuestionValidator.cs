/*
 * Checks a signature-pad answer and yields one message when the question is obligatory but its
 * point array is null.
 */
using System.Collections.Generic;
using QualaDor.Reporter.Plugins.MultiMedia.Domain;
using QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions;

namespace QualaDor.Reporter.Lib.Core.Validation
{
    public class SignaturePadQuestionValidator :
        BaseQuestionValidator<SignaturePadQuestion>
    {
        public sealed override IEnumerable<string> BrokenRules(
            SignaturePadQuestion entity)
        {
            // A non-null but empty point array counts as answered and yields no message.
            if (entity.Obligatory && entity.Value == null)
                yield return "Het veld is verplicht";
        }
    }
}
