/*
 * Builds one completed-stop DTO, either from a stop ready for upload or from stop answers.
 */
using Courier.Dto;
using Courier.Models;

namespace Courier.Converters.Dto.Interfaces
{
    public interface ICompletedStopDtoConverter
    {
        CompletedStopDto FromUploadableStop(UploadableStop completedStop);

        CompletedStopDto FromStopAnswers(StopAnswers stopAnswers);
    }
}
