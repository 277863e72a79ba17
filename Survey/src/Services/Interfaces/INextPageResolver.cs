/*
 * Resolves the id of the next page, either from a page or from a collection of navigation
 * decisions, evaluated against a string-keyed context.
 */
using System.Collections.Generic;
using Survey.Models.Basic;

namespace Survey.Services.Interfaces
{
    public interface INextPageResolver
    {
        string ResolveNextPage(Page page, IReadOnlyDictionary<string, object> context);

        string ResolveNextPage(IReadOnlyCollection<NavigationDecision> navigationDecisions, IReadOnlyDictionary<string, object> context);
    }
}
