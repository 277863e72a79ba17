/*
 * Validates a string's length against optional bounds through two entry points that differ only in
 * whether an empty value is an error. Null, empty or whitespace-only strings skip the length
 * checks: they throw StringEmptyException when mandatory and pass otherwise.
 */
using System;
using Survey.Exception;
using Survey.Exception.String;
using Survey.Validation.Interfaces;

namespace Survey.Validation;

public class StringValidator : IStringValidator
{
    public void ValidateMandatory(string value, int? minLenght, int? maxLenght)
    {
        Validate(value, minLenght, maxLenght, true);
    }
    
    public void ValidateRegular(string value, int? minLenght, int? maxLenght)
    {
        Validate(value, minLenght, maxLenght, false);
    }
    
    private static void Validate(string value, int? minLenght, int? maxLenght, bool mandatory)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            if (mandatory)
            {
                throw new StringEmptyException(message: "Mandatory string is whitespace");
            }
            return;
        }
        
        // Length counts every character, including surrounding spaces, so "  ab " has length 5.
        var length = value!.Length;
        if (maxLenght != null)
        {
            int max = maxLenght.GetValueOrDefault();
            if (length > max)
            {
                throw new StringException(
                    rangeViolationType: RangeViolationType.TooMany, 
                    boundary: max, 
                    message: $"String length {length} exceeds maximum: {max}"
                );
            }
        }

        // Max is checked before min, so if Min exceeds Max and both fail, TooMany is reported.
        if (minLenght != null)
        {
            int min = minLenght.GetValueOrDefault();
            if (length < min)
            {
                throw new StringException(
                    rangeViolationType: RangeViolationType.NotEnough, 
                    boundary: min, 
                    message: $"String length {length} less than minimum: {min}"
                );
            }
        }
    }
    
}
