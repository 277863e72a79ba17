/*
 * Pairs a condition with the id of the page to go to.
 */
using Courier.Dto.Survey.Basic.Condition;

namespace Courier.Dto.Survey.Basic
{
    public class NavigationDecision
    {
        public Condition.Condition Condition { get; set; }

        public string PageId { get; set; }
    }
}
