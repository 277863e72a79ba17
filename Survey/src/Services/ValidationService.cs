/*
 * Validates an input's value: a missing value is rejected only for mandatory inputs, and otherwise
 * the value goes to the validator registered for the input's exact runtime type.
 */
using System;
using System.Collections.Generic;
using Survey.Exception;
using Survey.Models.Advanced.Question;
using Survey.Models.Advanced.Question.MultipleBarcode;
using Survey.Models.Basic.Question;
using Survey.Models.Basic.Question.Interfaces;
using Survey.Services.Interfaces;
using Survey.Validation.Advanced;
using Survey.Validation.Basic;
using Survey.Validation.Interfaces;
using DateTime = Survey.Models.Basic.Question.DateTime;
using File = Survey.Models.Basic.Question.File;
using Number = Survey.Models.Basic.Question.Number;
using Text = Survey.Models.Basic.Question.Text;

namespace Survey.Services
{
    public class ValidationService : IValidationService, IValidator
    {
        /// <summary>
        /// One shared validator instance per input type, created once for the whole process;
        /// Stepper reuses the number validator.
        /// </summary>
        private static readonly IReadOnlyDictionary<Type, IValidator> Validators = new Dictionary<Type, IValidator>
        {
            {typeof(DateTime), new DateTimeValidator()},
            {typeof(Duration), new DurationValidator()},
            {typeof(MultipleChoice), new MultipleChoiceValidator()},
            {typeof(File), new FileValidator()},
            {typeof(Number), new NumberValidator()},
            {typeof(Barcode), new BarcodeValidator()},
            {typeof(Models.Advanced.Question.MultipleBarcode.MultipleBarcode), new MultipleBarcodeValidator()},
            {typeof(Stepper), new NumberValidator()},
            {typeof(Text), new TextValidator()},
            {typeof(Photo), new PhotoValidator()}
        };
        public void Validate(IInput input, object value)
        {
            // Null means no value: a mandatory input throws InputNotSetException with its id, and
            // an optional one passes without further checks.
            if (value == null)
            {
                if (input.Mandatory)
                    throw new InputNotSetException(input.Id, $"Mandatory input {input.Id} has no value");

                return;
            }

            var inputType = input.GetType();

            // The lookup uses the exact type, so a subclass of a listed type or an unlisted type
            // is accepted without validation.
            if (Validators.ContainsKey(inputType))
                Validators[inputType].Validate(input, value);
        }
    }
}
