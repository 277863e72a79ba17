/*
 * Answers a signature-pad question whose value is an array of PointFR points.
 */
using Evrinor.Core.Models.ReporterExtensions;
using MvvmCross.ViewModels;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Plugins.MultiMedia.Domain;
using Evrinor.Core.Models;
using QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions;

namespace Evrinor.Core.ViewModels
{
    public class SignaturePadViewModel : BaseReporterQuestionViewModel<SignaturePadQuestion, PointFR[]>
    {
        public SignaturePadViewModel()
        {
        }

        public override bool ValidateAnswer()
        {
            // A null array fails at once without reaching the base checks; an empty array still
            // goes on to them.
            if (this.Value == null)
            {
                return false;
            }

            return base.ValidateAnswer();
        }
    }
}
