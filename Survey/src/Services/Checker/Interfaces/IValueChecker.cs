/*
 * Compares a reference-type answer with a value of the same type under a value condition; the in
 * parameters allow contravariant use.
 */
using Survey.Models.Basic.Condition.Input.Interfaces;

namespace Survey.Services.Checker.Interfaces
{
    public interface IValueChecker<in TValueCondition, in TType>
        where TValueCondition : IValueCondition
        where TType : class
    {
        bool Check(
            TValueCondition condition,
            TType           answer,
            TType           toCompareWith);
    }
}
