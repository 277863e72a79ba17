using System.Collections.Generic;
using Courier.Dto;
using Courier.Models;

namespace Courier.Converters.Dto.Interfaces
{
    public interface ICompletedAssignmentDtoConverter
    {
        /// <summary>
        /// One record per assignment of the stop.
        /// </summary>
        IReadOnlyCollection<CompletedAssignmentDto> FromUploadableStop(UploadableStop completedStop);

        CompletedAssignmentDto FromStopAnswers(StopAnswers stopAnswers);
    }
}
