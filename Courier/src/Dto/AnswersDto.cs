/*
 * Groups the answers to one survey under that survey's id, serialized as "surveyId" and "answers".
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Courier.Dto.Survey.Basic.Answer;
using Newtonsoft.Json;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class AnswersDto
    {
        public AnswersDto(string surveyId, List<Answer> answers)
        {
            SurveyId = surveyId;
            Answers = answers;
        }

        [JsonProperty(PropertyName = "surveyId")]
        public string SurveyId { get; set; }

        /// <summary>
        /// Elements are Answer subclasses, and each one writes its own class name into its "type"
        /// field.
        /// </summary>
        [JsonProperty(PropertyName = "answers")]
        public List<Answer> Answers { get; set; }
    }
}
