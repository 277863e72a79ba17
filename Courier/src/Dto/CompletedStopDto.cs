/*
 * Reports a completed stop by its id together with the completions of the assignments done there.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class CompletedStopDto
    {
        [JsonProperty(PropertyName = "identifier")]
        public string Id { get; set; }

        /// <summary>
        /// Each entry is a full CompletedAssignmentDto.
        /// </summary>
        [JsonProperty(PropertyName = "completedAssignments")]
        public List<CompletedAssignmentDto> CompletedAssignments { get; set; }
    }
}
