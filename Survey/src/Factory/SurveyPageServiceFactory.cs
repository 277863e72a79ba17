/*
 * Each call builds a new page service from the given page, navigator, presentation factory and
 * context. The factory keeps no state of its own, so one instance can serve every page.
 */
using System.Collections.Generic;
using Survey.Factory.Interfaces;
using Survey.Models.Basic;
using Survey.Services;
using Survey.Services.Interfaces;

namespace Survey.Factory
{
    /// <summary>
    /// Builds a SurveyPageService with its default validation service and next-page resolver.
    /// </summary>
    public class SurveyPageServiceFactory : ISurveyPageServiceFactory
    {
        public ISurveyPageService Create(
            Page page,
            ISurveyNavigator surveyNavigator,
            IPresentationFactory presentationFactory,
            IReadOnlyDictionary<string, object> context)
        {
            // No argument is checked here; each one is passed to the constructor exactly as
            // received.
            return new SurveyPageService(page, surveyNavigator, presentationFactory, context);
        }
    }
}
