/*
 * Root of a survey: pages keyed by id, the first page id, and a separate decision collection for
 * the first page. The constructor does not check that FirstPageId is a key of Pages or that each
 * key equals its Page.Id.
 */
using System.Collections.Generic;

namespace Survey.Models.Basic
{
    public class Survey
    {
        public Survey
        (
            string id,
            IReadOnlyDictionary<string, Page> pages,
            string firstPageId,
            IReadOnlyCollection<NavigationDecision> firstPageDecisions
        )
        {
            Id = id;
            Pages = pages;
            FirstPageId = firstPageId;
            FirstPageDecisions = firstPageDecisions;
        }

        public string Id { get; }

        public IReadOnlyDictionary<string, Page> Pages { get; }

        public string FirstPageId { get; }

        public IReadOnlyCollection<NavigationDecision> FirstPageDecisions { get; }
    }
}
