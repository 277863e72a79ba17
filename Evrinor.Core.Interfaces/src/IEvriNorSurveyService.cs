/*
 * Declares one builder of a default Questionary, with SurveyOptions optional.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models;

namespace Evrinor.Core.Interfaces
{
	public interface IEvriNorSurveyService
	{
		Questionary GenerateDefaultSurvey(SurveyOptions surveyOptions = null);
	}
}
