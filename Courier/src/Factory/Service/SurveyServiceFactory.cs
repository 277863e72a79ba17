/*
 * Builds a survey service for one survey. It hands the service the injected presentation factory
 * for building view models, and the context converted to a dictionary. Unlike other factories
 * here, it has no locator fallback, so the presentation factory must be supplied.
 */
using Courier.Factory.Service.Interfaces;
using Courier.Models.Survey;
using Survey.Factory.Interfaces;
using Survey.Models.Basic;
using Survey.Services;
using Survey.Services.Interfaces;

namespace Courier.Factory.Service
{
    public class SurveyServiceFactory : ISurveyServiceFactory
    {
        private readonly IPresentationFactory _presentationFactory;

        public SurveyServiceFactory(IPresentationFactory presentationFactory)
        {
            _presentationFactory = presentationFactory;
        }

        public ISurveyService Create(Survey.Models.Basic.Survey survey, Context context)
            => new SurveyService(survey, _presentationFactory, context.ToDictionary());
    }
}
