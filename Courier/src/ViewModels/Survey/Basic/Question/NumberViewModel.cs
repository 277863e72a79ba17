/*
 * Numeric question whose value is edited through nullable InputBinding, starting from the model's
 * default. Reading Input resolves an unset value.
 */
using Survey.Exception;
using Survey.Models.Basic.Question;
using Survey.Presentation.Interfaces;

namespace Courier.ViewModels.Survey.Basic.Question
{
    public class NumberViewModel : BaseQuestionViewModel, IComponentPresentation<double>
    {
        private const int DefaultValue = 0;

        private readonly bool _mandatory;
        
        public NumberViewModel(Number number) : base(number)
        {
            _mandatory = number.Mandatory;

            InputBinding = number.Default;
            Placeholder = number.Placeholder;
            Precision = number.Precision;
        }

        public double? InputBinding { get; set; }
        
        public string? Placeholder { get; }
        
        public byte? Precision { get; }

        /// <summary>
        /// Mandatory is captured at construction. With no value set, a mandatory question throws
        /// InputNotSetException with its Id, while an optional one returns 0. A value of 3.5 is
        /// returned as it is.
        /// </summary>
        public double Input => InputBinding ?? (_mandatory ? throw new InputNotSetException(Id) : DefaultValue);
    }
}
