/*
 * Pairs a condition with a target page id. Page and Survey each hold a collection of these.
 */
using Survey.Models.Basic.Condition;

namespace Survey.Models.Basic
{
    public class NavigationDecision
    {
        public NavigationDecision(ICondition condition, string pageId)
        {
            Condition = condition;
            PageId = pageId;
        }

        public ICondition Condition { get; }

        public string PageId { get; }
    }
}
