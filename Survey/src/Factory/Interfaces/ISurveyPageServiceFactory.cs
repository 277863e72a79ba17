/*
 * Creates a page's service from its model, the navigator, the presentation factory and a
 * string-keyed read-only context.
 */
using System.Collections.Generic;
using Survey.Models.Basic;
using Survey.Services.Interfaces;

namespace Survey.Factory.Interfaces
{
    public interface ISurveyPageServiceFactory
    {
        ISurveyPageService Create(
            Page              page,
            ISurveyNavigator  surveyNavigator,
            IPresentationFactory presentationFactory,
            IReadOnlyDictionary<string, object> context);
    }
}
