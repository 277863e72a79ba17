/*
 * Checks a file answer. A mandatory input needs at least one file, and the count must fit
 * AmountMax and AmountMin. Every file name's extension must be among the input's supported
 * extensions, compared without regard to case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survey.Exception;
using Survey.Models.Basic.Question;

namespace Survey.Validation.Basic;

public class FileValidator : BaseValidator<File, IReadOnlyCollection<FileResult>>
{
    protected override void Validate(File input, IReadOnlyCollection<FileResult> value)
    {
        var files = value.Count;
        if (input.Mandatory && files == 0)
        {
            throw new InputNotSetException(inputId: input.Id, message: "Mandatory file input must have at least one file");
        }
        
        if (input.AmountMax is {} max && files > max)
        {
            throw new InputRangeException(
                input.Id, 
                RangeViolationType.TooMany,
                boundary: max,
                message: $"Amount of files {files} exceed maximum: {max}"
            );
        }
        
        if (input.AmountMin is {} min && files < min)
        {
            throw new InputRangeException(
                input.Id, 
                RangeViolationType.NotEnough,
                boundary: min,
                message: $"Amount of files {files} less than minimum: {min}"
            );
        }
        
        // Lower-cased once so that each file's extension can be matched without regard to case.
        var supportedExtensions = input.Extensions
            .Select(ext => ext.ToLowerInvariant())
            .ToList();

        // The extension is the text after the last dot, so "archive.TAR.GZ" gives "gz". A name
        // without a dot yields the whole name as its extension.
        var excessExtension = value
            .Select(file => file.FileName.Split('.').LastOrDefault()?.ToLowerInvariant())
            .FirstOrDefault(extension => extension == null || !supportedExtensions.Contains(extension));
        // Only the first unsupported extension is reported, even when several files fail.
        if (excessExtension != null)
        {
            throw new FileException(
                inputId: input.Id,
                extension: excessExtension,
                message: $"Extension {excessExtension} is not among supported {string.Join(", ", supportedExtensions)}"
            );
        }
    }
}
