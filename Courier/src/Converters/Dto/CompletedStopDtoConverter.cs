/*
 * Wraps completed-assignment DTOs in a stop-level DTO keyed by stop id. All per-assignment work
 * goes to the injected ICompletedAssignmentDtoConverter, which is taken from the Splat locator
 * when it is not passed in.
 */
using System.Collections.Generic;
using System.Linq;
using Courier.Converters.Dto.Interfaces;
using Courier.Dto;
using Courier.Models;
using Splat;

namespace Courier.Converters.Dto
{
    public class CompletedStopDtoConverter : ICompletedStopDtoConverter
    {
        private readonly ICompletedAssignmentDtoConverter _completedAssignmentDtoConverter;

        public CompletedStopDtoConverter(ICompletedAssignmentDtoConverter? completedAssignmentDtoConverter = null)
        {
            _completedAssignmentDtoConverter = completedAssignmentDtoConverter ?? Locator.Current.GetService<ICompletedAssignmentDtoConverter>()!;
        }

        /// <summary>
        /// Holds one entry per assignment id of the completed stop, copied from the delegate's
        /// read-only collection into a new list.
        /// </summary>
        public CompletedStopDto FromUploadableStop(UploadableStop completedStop)
        {
            return new CompletedStopDto
            {
                Id = completedStop.CompletedStop.StopId,
                CompletedAssignments = _completedAssignmentDtoConverter.FromUploadableStop(completedStop).ToList()
            };
        }

        /// <summary>
        /// Always produces exactly one completed assignment, the one named by the answers.
        /// </summary>
        public CompletedStopDto FromStopAnswers(StopAnswers stopAnswers)
        {
            return new CompletedStopDto
            {
                Id = stopAnswers.StopId,
                CompletedAssignments = new List<CompletedAssignmentDto>
                {
                    _completedAssignmentDtoConverter.FromStopAnswers(stopAnswers)
                }
            };
        }
    }
}
