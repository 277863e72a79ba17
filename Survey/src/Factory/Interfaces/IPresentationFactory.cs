/*
 * Builds presentations: one for a page from its page service, one per component, typed ones for
 * inputs, and one for a list from presentations already built for its children, so the children
 * must exist before their list.
 */
using System.Collections.Generic;
using Survey.Models.Basic;
using Survey.Models.Basic.Question.Interfaces;
using Survey.Presentation.Interfaces;
using Survey.Services.Interfaces;

namespace Survey.Factory.Interfaces
{
    public interface IPresentationFactory
    {
        IPagePresentation CreatePagePresentation(ISurveyPageService surveyPageService);

        IComponentPresentation CreatePresentation(Component component);

        IComponentPresentation<object> CreateInputPresentation(IInput input);

        IComponentPresentation<TInput> CreateInputPresentation<TInput>(IInput<TInput> input);

        IComponentPresentation CreateListPresentation(List list, IReadOnlyCollection<IComponentPresentation> components);
    }
}
