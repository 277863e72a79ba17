/*
 * A separate type that inherits all its behaviour from MultipleChoiceQuestionViewModel and adds
 * nothing.
 */
using System.Linq.Expressions;

namespace evrinor.core.ViewModels.ReporterViewModels
{
    public class AlcoholCheckQuestionViewModel : Evrinor.Core.ViewModels.MultipleChoiceQuestionViewModel
    {
        public AlcoholCheckQuestionViewModel()
            : base()
        { }
    }
}
