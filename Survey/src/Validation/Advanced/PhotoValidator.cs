/*
 * Checks the number of photos in an answer. A mandatory input needs at least one, and the optional
 * Max and Min bounds are checked after that.
 */
using System.Collections.Generic;
using Survey.Exception;
using Survey.Models.Advanced.Question;
using Survey.Models.Basic.Question;

namespace Survey.Validation.Advanced;

public class PhotoValidator : BaseValidator<Photo, IReadOnlyCollection<FileResult>>
{
    protected override void Validate(Photo input, IReadOnlyCollection<FileResult> value)
    {
        var photos = value.Count;
        if (input.Mandatory && photos == 0)
        {
            throw new InputNotSetException(inputId: input.Id, message: "Mandatory photo input must have at least one photo");
        }
        
        // Max is checked first, so with Min 2 and Max 1, three photos report TooMany.
        if (input.Max is {} max && photos > max)
        {
            throw new InputRangeException(
                input.Id, 
                RangeViolationType.TooMany,
                boundary: max,
                message: $"Amount of photos {photos} has exceed the maximum: {max}"
            );
        }
        
        // This check also applies to non-mandatory inputs, so with Min 1 an empty answer fails
        // here.
        if (input.Min is {} min && photos < min)
        {
            throw new InputRangeException(
                input.Id, 
                RangeViolationType.NotEnough,
                boundary: min,
                message: $"Amount of photos {photos} is less than the minimum: {min}"
            );
        }
    }
}
