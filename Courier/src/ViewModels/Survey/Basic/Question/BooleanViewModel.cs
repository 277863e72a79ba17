/*
 * Presents a yes/no question whose answer starts from the model's default, or false when the model
 * gives none.
 */
using ReactiveUI.Fody.Helpers;
using Boolean = Survey.Models.Basic.Question.Boolean;

namespace Courier.ViewModels.Survey.Basic.Question
{
    public class BooleanViewModel :
        BaseQuestionViewModel,
        global::Survey.Presentation.Interfaces.IComponentPresentation<bool>
    {
        public BooleanViewModel(Boolean boolean)
            : base(boolean)
        {
            Input = boolean.Default ?? false;
        }
        
        /// <summary>
        /// [Reactive] makes each assignment to Input raise a property change notification, so bound
        /// views update.
        /// </summary>
        [Reactive]
        public bool Input { get; set; }
    }
}
