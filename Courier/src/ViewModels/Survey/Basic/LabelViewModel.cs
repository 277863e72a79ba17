/*
 * Wraps a survey label model for display, copying its text once at construction and exposing it
 * read-only.
 */
using Label = Survey.Models.Basic.Label;

namespace Courier.ViewModels.Survey.Basic
{
    public class LabelViewModel :
        BaseViewModel,
        global::Survey.Presentation.Interfaces.IComponentPresentation
    {
        public LabelViewModel(Label label)
        {
            Text = label.Value;
        }
        
        public string Text { get; }
    }
}
