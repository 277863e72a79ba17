/*
 * Evaluates a text condition by handing it to a generic value condition checker built around
 * TextChecker, which resolves the comparison string from a constant or a referenced input in the
 * context; one Check method serves both implemented interfaces.
 */
using System.Collections.Generic;
using Survey.Models.Basic.Condition.Input.Text;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker.Text
{
    public class TextConditionChecker : ITextConditionChecker, IValueConditionChecker<TextCondition, string>
    {
        private readonly IValueConditionChecker<TextCondition, string> _valueConditionChecker;

        public TextConditionChecker(
            IValueConditionChecker<TextCondition, string> valueConditionChecker = null)
        {
            _valueConditionChecker =
                valueConditionChecker ?? new ValueConditionChecker<TextCondition, string>(new TextChecker());
        }

        public bool Check(TextCondition condition, string answer, IReadOnlyDictionary<string, object> context)
        {
            return _valueConditionChecker.Check(condition, answer, context);
        }
    }
}
