/*
 * Contract turning a survey DTO into the survey engine's Survey model.
 */
namespace Courier.Converters.Dto.Surveys.Interfaces
{
    public interface ISurveyDtoConverter
    {
        global::Survey.Models.Basic.Survey ToSurvey(Courier.Dto.Survey.Basic.Survey surveyDto);
    }
}
