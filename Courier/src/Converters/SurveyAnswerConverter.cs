using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Courier.Converters.Interfaces;
using Courier.Models.Survey.Answer;
using Survey.Models.Advanced.Question.MultipleBarcode;
using Survey.Models.Basic.Question;

namespace Courier.Converters
{
    /// <summary>
    /// Types the survey engine's answers by their values. Dates and durations have no answer of
    /// their own and are sent as text: ISO 8601 dates ("2024-03-05T10:00:00.0000000+01:00") and
    /// durations ("PT1H30M"), the formats the server uses for them.
    /// </summary>
    public class SurveyAnswerConverter : ISurveyAnswerConverter
    {
        public IReadOnlyCollection<Answer> ToTypedAnswers(IReadOnlyCollection<global::Survey.Models.Basic.Answer> answers) =>
            answers
                .Where(answer => answer.Value != null)
                .Select(ToTypedAnswer)
                .ToList();

        private static Answer ToTypedAnswer(global::Survey.Models.Basic.Answer answer) =>
            answer.Value switch
            {
                string text => new TextAnswer(answer.Id, text),
                bool boolean => new BooleanAnswer(answer.Id, boolean),
                double number => new NumberAnswer(answer.Id, number),
                DateTimeOffset date => new TextAnswer(answer.Id, date.ToString("o", CultureInfo.InvariantCulture)),
                TimeSpan duration => new TextAnswer(answer.Id, XmlConvert.ToString(duration)),
                FileResult file => ToFileAnswer(answer.Id, file),
                IEnumerable<FileResult> files => new MultipleFileAnswer(answer.Id, files.Select(file => ToFileAnswer(answer.Id, file)).ToList()),
                IEnumerable<MultipleChoiceOption> options => new MultipleChoiceAnswer(answer.Id, options.Select(option => option.Id).ToList()),
                IEnumerable<MultipleBarcodeOption> barcodes => new MultipleBarcodeAnswer(answer.Id, barcodes.ToList()),
                _ => throw new ArgumentOutOfRangeException(nameof(answer), answer.Value, null)
            };

        /// <summary>
        /// A file that is already stored keeps its id as the upload id.
        /// </summary>
        private static FileAnswer ToFileAnswer(string id, FileResult file) =>
            new FileAnswer(id, file.FileName, file.File?.ToArray(), file.FileId);
    }
}
