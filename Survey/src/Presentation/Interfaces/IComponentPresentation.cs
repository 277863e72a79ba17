/*
 * Covariant, so a presentation of a reference-type input also serves as
 * IComponentPresentation<object>.
 */
using Survey.Models.Basic.Question.Interfaces;

namespace Survey.Presentation.Interfaces
{
    public interface IComponentPresentation<out TInput>: IComponentPresentation
    {
        TInput Input { get; }
    }
}
