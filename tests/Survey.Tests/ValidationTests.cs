/*
 * Runs a single ValidationService over one question and answer per case. The test expects either
 * no exception or one of exactly the given type, carrying the question's id. Cases cover empty,
 * range, length, format, extension and count checks across text, number, date, duration, barcode,
 * file, choice and photo inputs.
 */
using System;
using System.Collections.Generic;
using Survey.Exception;
using Survey.Exception.Advanced;
using Survey.Models.Advanced.Question;
using Survey.Models.Advanced.Question.MultipleBarcode;
using Survey.Models.Basic.Question;
using Survey.Models.Basic.Question.Interfaces;
using Survey.Services;
using Xunit;
using DateTime = Survey.Models.Basic.Question.DateTime;
using File = Survey.Models.Basic.Question.File;

namespace Survey.Tests
{
    public class ValidationTests
    {
        /// <summary>
        /// A date input uses this as its sixth argument, and a day later is expected to be refused.
        /// </summary>
        private static readonly DateTimeOffset Deadline = new(2024, 5, 1, 12, 0, 0, TimeSpan.Zero);

        /// <summary>
        /// Whitespace counts as not set for a mandatory text and passes an optional one. Number
        /// 10.0 passes and 10.5 fails, so the upper bound 10 is inclusive. "PDF" accepts "a.pdf",
        /// so extensions match regardless of case. The mandatory multiple barcode with A and B
        /// fails with only A scanned. The duration case expects the exact type ValidationException.
        /// </summary>
        public static TheoryData<IInput, object, Type> Answers => new()
        {
            { new Text("t", true, null, null, null, null), "   ", typeof(InputNotSetException) },
            { new Text("t", false, null, 5, null, null), "   ", null },
            { new Text("t", false, null, null, 3, null), "abcd", typeof(TextException) },
            { new Number("n", false, null, null, 0, 10, null), 10.0, null },
            { new Number("n", false, null, null, 0, 10, null), 10.5, typeof(NumberException) },
            { new Stepper("s", false, null, 1, null, null), 0.0, typeof(NumberException) },
            { new DateTime("d", false, DateTimeInputKind.Date, null, null, Deadline), Deadline.AddDays(1), typeof(DateTimeException) },
            { new Duration("u", false, null, TimeSpan.FromMinutes(5), null), TimeSpan.FromMinutes(1), typeof(ValidationException) },
            { new Barcode("b", false, 8, null), "123", typeof(BarcodeException) },
            { new File("f", false, new[] { "PDF" }, null, null, null), new[] { new FileResult("a.pdf", "1") }, null },
            { new File("f", false, new[] { "pdf" }, null, null, null), new[] { new FileResult("a.exe", "1") }, typeof(FileException) },
            { new MultipleChoice("m", true, new MultipleChoiceOption[0], null, null, null), new MultipleChoiceOption[0], typeof(InputNotSetException) },
            { new MultipleBarcode("mb", true, new[] { "A", "B" }, null), new[] { new MultipleBarcodeOption("A", MultipleBarcodeOptionType.Scanned) }, typeof(InputNotSetException) },
            { new Photo("p", false, null, 1), new[] { new FileResult("1.jpeg", "1"), new FileResult("2.jpeg", "2") }, typeof(InputRangeException) },
        };

        [Theory]
        [MemberData(nameof(Answers))]
        public void Answers_are_validated_against_their_question(IInput input, object answer, Type refusal)
        {
            // Record.Exception returns null when Validate throws nothing.
            var exception = Record.Exception(() => new ValidationService().Validate(input, answer));

            // Compares the exact runtime type, so a derived exception would not match a base-type
            // expectation.
            Assert.Equal(refusal, exception?.GetType());
            // The cast requires every refusal to derive from InputException; any other exception
            // fails here with an InvalidCastException.
            if (exception != null)
                Assert.Equal(input.Id, ((InputException)exception).InputId);
        }
    }
}
