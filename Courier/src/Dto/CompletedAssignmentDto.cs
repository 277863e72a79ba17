/*
 * Reports one finished assignment: its id, when it was done, the captured position and the survey
 * answers, all set through the constructor and serialized under explicit JSON names.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class CompletedAssignmentDto
    {
        public CompletedAssignmentDto(string id, DateTimeOffset doneTime, CapturedGeolocationDto capturedGeolocation, AnswersDto surveyAnswers)
        {
            Id = id;
            DoneTime = doneTime;
            CapturedGeolocation = capturedGeolocation;
            SurveyAnswers = surveyAnswers;
        }

        [JsonProperty(PropertyName = "identifier")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "doneTime")]
        public DateTimeOffset DoneTime { get; set; }

        [JsonProperty(PropertyName = "capturedGeolocation")]
        public CapturedGeolocationDto CapturedGeolocation { get; set; }

        /// <summary>
        /// Nests a full AnswersDto, so the survey id and the typed answers travel together with the
        /// completion.
        /// </summary>
        [JsonProperty(PropertyName = "surveyAnswers")]
        public AnswersDto SurveyAnswers { get; set; }
    }
}
