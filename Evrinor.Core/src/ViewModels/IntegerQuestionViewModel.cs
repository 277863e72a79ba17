/*
 * Shows an integer question and, on construction, builds the sub-description from the question's
 * limits.
 */
using QualaDor.Reporter.Lib.Core.Domain;

namespace Evrinor.Core.ViewModels
{
    public class IntegerQuestionViewModel : BaseReporterQuestionViewModel<IntegerQuestion, int?>
    {
        public IntegerQuestionViewModel()
        {
            this.SetLimitText();
        }

        /// <summary>
        /// Runs after the base constructor, which has already called Convert and set AnswerValid. A
        /// data-input value overrides MinValue or MaxValue only when it holds a value.
        /// </summary>
        private void SetLimitText()
        {
            if (this.CurrentQuestion.MaxValueDataInput != null)
            {
                if (this.CurrentQuestion.MaxValueDataInput.Value.HasValue)
                {
                    this.CurrentQuestion.MaxValue = this.CurrentQuestion.MaxValueDataInput.Value;
                }
            }
            if (this.CurrentQuestion.MinValueDataInput != null)
            {
                if (this.CurrentQuestion.MinValueDataInput.Value.HasValue)
                {
                    this.CurrentQuestion.MinValue = this.CurrentQuestion.MinValueDataInput.Value;
                }
            }
            // With minimum 1 and maximum 10, the "MinMaxDescription" text is formatted with 1 and
            // 10. When neither limit is set, SubDescription stays unset, so the question's own
            // sub-description is shown.
            if (this.CurrentQuestion.MinValue.HasValue && this.CurrentQuestion.MaxValue.HasValue)
            {
                this.SubDescription = string.Format(this.TextSource.GetText("MinMaxDescription"), this.CurrentQuestion.MinValue.Value, this.CurrentQuestion.MaxValue.Value);
            }
            else if (this.CurrentQuestion.MinValue.HasValue)
            {
                this.SubDescription = string.Format(this.TextSource.GetText("MinDescription"), this.CurrentQuestion.MinValue.Value);
            }
            else if (this.CurrentQuestion.MaxValue.HasValue)
            {
                this.SubDescription = string.Format(this.TextSource.GetText("MaxDescription"), this.CurrentQuestion.MaxValue.Value);
            }
        }
    }
}
