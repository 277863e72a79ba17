/*
 * Answer typed "FileAnswers" that carries several uploaded-file references under "values" and
 * leaves the base Value null.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Courier.Dto.Survey.Basic.Answer
{
    [ExcludeFromCodeCoverage]
    public class FileAnswers : Answer
    {
        public FileAnswers(string id, List<FileAnswer> fileAnswers)
        {
            Id = id;
            Values = fileAnswers;
        }

        [JsonProperty(PropertyName = "values")]
        public List<FileAnswer> Values { get; set; }
    }
}
