/*
 * Contract turning an app survey answer into its DTO form.
 */
using Courier.Models.Survey.Answer;

namespace Courier.Converters.Dto.Surveys.Interfaces
{
    public interface IAnswerDtoConverter
    {
        Courier.Dto.Survey.Basic.Answer.Answer ToAnswerDto(Answer answer);
    }
}
