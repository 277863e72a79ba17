/*
 * Builds the upload payload for completed assignments from stop-completion models, passing device
 * locations and survey answers through the two injected converters. FromUploadableStop fans one
 * completed stop out into one DTO per assignment id, while FromStopAnswers yields a single DTO for
 * one assignment. Both hand their answers to ToAssignmentAnswersDto, which sends each answer to
 * the answer converter.
 */
using System.Collections.Generic;
using System.Linq;
using Courier.Converters.Dto.Interfaces;
using Courier.Converters.Dto.Surveys.Interfaces;
using Courier.Dto;
using Courier.Models;
using Splat;

namespace Courier.Converters.Dto
{
    public class CompletedAssignmentDtoConverter : ICompletedAssignmentDtoConverter
    {
        private readonly ICapturedGeolocationDtoConverter _capturedGeolocationDtoConverter;
        private readonly IAnswerDtoConverter _answerDtoConverter;

        /// <summary>
        /// When an argument is omitted, the dependency is resolved from the Splat locator, so it
        /// must be registered there before construction.
        /// </summary>
        public CompletedAssignmentDtoConverter(
            ICapturedGeolocationDtoConverter? capturedGeolocationDtoConverter = null,
            IAnswerDtoConverter? answerDtoConverter = null)
        {
            _capturedGeolocationDtoConverter = capturedGeolocationDtoConverter ?? Locator.Current.GetService<ICapturedGeolocationDtoConverter>()!;
            _answerDtoConverter = answerDtoConverter ?? Locator.Current.GetService<IAnswerDtoConverter>()!;
        }

        /// <summary>
        /// Every DTO gets the stop's completion time, location and answers. A stop with assignment
        /// ids [a, b] yields two DTOs that differ only in id, and a stop with no ids yields an
        /// empty list. The answers are converted again for each assignment.
        /// </summary>
        public IReadOnlyCollection<CompletedAssignmentDto> FromUploadableStop(UploadableStop completedStop) =>
            completedStop.CompletedStop.AssignmentIds
                .Select(assignmentId => new CompletedAssignmentDto(
                    id: assignmentId,
                    doneTime: completedStop.CompletedStop.CompletionTimeUtc,
                    capturedGeolocation: completedStop.CompletedStop.DeviceLocation != null
                        ? _capturedGeolocationDtoConverter.FromDeviceLocation(completedStop.CompletedStop.DeviceLocation)
                        : null,
                    surveyAnswers: completedStop.StopAnswers != null
                        ? ToAssignmentAnswersDto(completedStop.StopAnswers)
                        : null))
                .ToList();

        /// <summary>
        /// Unlike FromUploadableStop, this method always builds survey answers, because the
        /// StopAnswers argument is itself their source.
        /// </summary>
        public CompletedAssignmentDto FromStopAnswers(StopAnswers stopAnswers) =>
            new CompletedAssignmentDto(
                id: stopAnswers.AssignmentId,
                doneTime: stopAnswers.CompletionTimeUtc,
                capturedGeolocation: stopAnswers.DeviceLocation != null
                    ? _capturedGeolocationDtoConverter.FromDeviceLocation(stopAnswers.DeviceLocation)
                    : null,
                surveyAnswers: ToAssignmentAnswersDto(stopAnswers));

        private AnswersDto? ToAssignmentAnswersDto(StopAnswers stopAnswers)
        {
            var answers = stopAnswers
                .Answers
                .Select(_answerDtoConverter.ToAnswerDto)
                .ToList();

            return answers is null ? null : new AnswersDto(
                surveyId: stopAnswers.SurveyId,
                answers: answers);
        }
    }
}
