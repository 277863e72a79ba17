/*
 * Checks how many options are selected. A mandatory input needs at least one, and then the
 * optional Max and Min bounds are applied, Max first. Each failure raises an exception carrying
 * the input id.
 */
using System.Collections.Generic;
using Survey.Exception;
using Survey.Models.Basic.Question;

namespace Survey.Validation.Basic;

public class MultipleChoiceValidator : BaseValidator<MultipleChoice, IReadOnlyCollection<MultipleChoiceOption>>
{
    protected override void Validate(MultipleChoice input, IReadOnlyCollection<MultipleChoiceOption> value)
    {
        var itemsSelected = value.Count;
        if (input.Mandatory && itemsSelected == 0)
        {
            throw new InputNotSetException(inputId: input.Id, "No items selected for mandatory input");
        }

        if (input.Max is { } max && itemsSelected > max)
        {
            throw new InputRangeException(
                input.Id, 
                RangeViolationType.TooMany,
                boundary: max,
                message: $"Amount of selected items {itemsSelected} exceed maximum: {max}"
            );
        }
        
        // Also applies when the input is not mandatory: with Min 2, zero selections throw
        // NotEnough here.
        if (input.Min is { } min && itemsSelected < min)
        {
            throw new InputRangeException(
                input.Id, 
                RangeViolationType.NotEnough,
                boundary: min,
                message: $"Amount of selected items {itemsSelected} less than minimum: {min}"
            );
        }
    }
}
