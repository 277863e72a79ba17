/*
 * Flattens a questionnaire's rendered survey answers into key:value pairs, each ended by a
 * semicolon; for example an Extension of {a: 1, b: 2} gives "a:1;b:2;" and an empty one gives an
 * empty string.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Service.Refit.ExtensionRenderer;
using System.Linq;
using System.Text;

namespace Evrinor.Core.Services
{
    public class QuestionaryConverter : IQuestionaryConverter
    {
        public string ToQueryParameters(Questionary questionary)
        {
            var surveyAnswers = ReporterExtensionRenderer.RenderSurveyAnswers(questionary, null);
            return ToQueryParameters(surveyAnswers);
        }

        public string ToQueryParameters(SurveyAnswers surveyAnswers)
        {
            return surveyAnswers.Extension.Aggregate(new StringBuilder(), (result, pair)
                => result.AppendFormat("{0}:{1};", pair.Key, pair.Value)).ToString();
        }
    }
}
