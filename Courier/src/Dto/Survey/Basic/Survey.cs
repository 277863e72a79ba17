/*
 * A whole survey: its pages keyed by id, the first page id, and navigation decisions for the first
 * page.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic
{
    [ExcludeFromCodeCoverage]
    public class Survey
    {
        public string Id { get; set; }

        public Dictionary<string, Page> Pages { get; set; }

        public string FirstPageId { get; set; }

        public List<NavigationDecision> FirstPageDecisions { get; set; }
    }
}
