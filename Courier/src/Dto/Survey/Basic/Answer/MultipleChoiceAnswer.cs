/*
 * Answer listing the chosen option strings under "values"; the base Value stays null and its type
 * reads "MultipleChoiceAnswer".
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Courier.Dto.Survey.Basic.Answer
{
    [ExcludeFromCodeCoverage]
    public class MultipleChoiceAnswer : Answer
    {
        public MultipleChoiceAnswer(string id, List<string> values)
        {
            Id = id;
            Values = values;
        }

        [JsonProperty(PropertyName = "values")]
        public List<string> Values { get; set; }
    }
}
