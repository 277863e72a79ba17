/*
 * One survey page: a title, its components, and navigation decisions with a fallback next-page id.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Courier.Dto.Survey.Basic
{
    [ExcludeFromCodeCoverage]
    public class Page
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public List<Component> Components { get; set; }

        public List<NavigationDecision> NavigationDecisions { get; set; }

        /// <summary>
        /// Read from and written to JSON as "defaultNextPage", not under the property name.
        /// </summary>
        [JsonProperty(PropertyName = "defaultNextPage")]
        public string DefaultNextPageId { get; set; }
    }
}
