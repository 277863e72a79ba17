/*
 * Picks the id of the page a survey moves to next. The first navigation decision whose condition
 * holds against the answer context wins, and the page's default is used when no decision matches.
 * Input conditions go to an injected or default checker. List conditions combine nested conditions
 * with All or Any by recursing through CheckCondition. A counter held on the instance limits
 * nesting depth to 100 and is shared by every call on the same resolver.
 */
using System.Collections.Generic;
using System.Linq;
using Survey.Models.Basic;
using Survey.Models.Basic.Condition;
using Survey.Models.Basic.Condition.Input.Interfaces;
using Survey.Models.Basic.Condition.List;
using Survey.Services.Checker;
using Survey.Services.Checker.Interfaces;
using Survey.Services.Interfaces;

namespace Survey.Services
{
    public class NextPageResolver : INextPageResolver
    {
        private readonly IInputConditionChecker _inputConditionChecker;
        
        private const byte MaxRecursion = 100;
        private byte _recursionCounter;

        public NextPageResolver(IInputConditionChecker inputConditionChecker = null)
        {
            // When no checker is passed, an InputConditionChecker built with two null arguments is
            // used.
            _inputConditionChecker = inputConditionChecker ?? new InputConditionChecker(null, null);
        }

        public string ResolveNextPage(Page page, IReadOnlyDictionary<string, object> context)
        {
            // A null result, from missing decisions or no match, falls back to DefaultNextPage,
            // which may itself be null.
            return ResolveNextPage(page.NavigationDecisions, context) ?? page.DefaultNextPage;
        }
        
        public string ResolveNextPage(
            IReadOnlyCollection<NavigationDecision> navigationDecisions, 
            IReadOnlyDictionary<string, object> context
        )
        {
            if (navigationDecisions == null)
            {
                return null;
            }
            
            // Decisions are checked in order and evaluation stops at the first match, so earlier
            // decisions take priority.
            return navigationDecisions
                .Where(navigationDecision => CheckCondition(navigationDecision.Condition, context))
                .Select(navigationDecision => navigationDecision.PageId)
                .FirstOrDefault();
        }

        private bool CheckCondition(ICondition condition, IReadOnlyDictionary<string, object> context)
        {
            switch (condition)
            {
                case IInputCondition inputCondition:
                    return _inputConditionChecker.Check(inputCondition, context);
                
                case ListCondition listCondition:
                    return CheckListCondition(listCondition, context);
                
                default:
                    // A null condition matches no type pattern and lands here too, so its decision
                    // is never chosen.
                    return false;
            }
        }
        

        private bool CheckListCondition(ListCondition listCondition, IReadOnlyDictionary<string, object> answers)
        {
            // Past 100 nested list levels the condition counts as false. The early decrement keeps
            // the counter balanced, because the finally block below is not entered on that path.
            _recursionCounter++;
            if (_recursionCounter > MaxRecursion)
            {
                _recursionCounter--;
                return false;
            }
            
            try
            {
                // Following LINQ, All over an empty list is true and Any over an empty list is
                // false. Both stop at the first deciding result.
                return listCondition.ListOperator switch
                {
                    ListOperator.All => 
                        listCondition.Conditions.All(condition => CheckCondition(condition, answers)),
                    
                    ListOperator.Any => 
                        listCondition.Conditions.Any(condition => CheckCondition(condition, answers)),

                    _ => false
                };
            }
            finally
            {
                // Runs even when a nested check throws, so the depth count returns to its prior
                // value.
                _recursionCounter--;
            }
        }
    }
}
