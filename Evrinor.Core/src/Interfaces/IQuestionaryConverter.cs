/*
 * Turns a questionary or a set of survey answers into a query-parameter string.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models;

namespace Evrinor.Core.Interfaces
{
	public interface IQuestionaryConverter
	{
		string ToQueryParameters(Questionary questionary);

        string ToQueryParameters(SurveyAnswers surveyAnswers);
	}
}
