/*
 * Holds one survey page: its id, title, components, default next page and navigation decisions.
 * The decisions are taken from navigationDecisions when it is given, and otherwise they are built
 * from conditionalPages, which maps an option id to a page id.
 */
using System.Collections.Generic;
using System.Linq;
using Survey.Models.Basic.Condition;
using Survey.Models.Basic.Condition.Input.MultipleChoice;
using Survey.Models.Basic.Question;

namespace Survey.Models.Basic
{
    public class Page
    {
        public Page
        (
            string id,
            string title,
            IReadOnlyCollection<Component> components,
            IReadOnlyDictionary<string, string> conditionalPages,
            IReadOnlyCollection<NavigationDecision> navigationDecisions,
            string defaultNextPage
        )
        {
            Id = id;
            Title = title;
            Components = components;
            // Components must already be assigned because the lambda reads it. Each pair becomes a
            // Contains condition on the first top-level MultipleChoice; one nested in a List is
            // not found, and when there is none an empty id is used. For {"a":"p2"} and a
            // MultipleChoice "q1", the result is Contains(q1, a) leading to p2. If both sources
            // are null, the property is null.
            NavigationDecisions = navigationDecisions ??
                                  conditionalPages?.Select(pair => new NavigationDecision(
                                      new MultipleChoiceCondition(
                                          Components.Where(component => component is MultipleChoice)
                                              .Cast<MultipleChoice>()
                                              .FirstOrDefault()?.Id ??
                                          string.Empty,
                                          ContainmentOperator.Contains,
                                          pair.Key),
                                      pair.Value))
                                      .ToList();
            DefaultNextPage = defaultNextPage;
        }

        public string Id { get; }

        public string Title { get; }

        public IReadOnlyCollection<Component> Components { get; }

        public IReadOnlyCollection<NavigationDecision> NavigationDecisions { get; }

        public string DefaultNextPage { get; }
    }
}
