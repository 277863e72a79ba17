/*
 * Converts survey answer models into their transport DTOs by matching each answer's runtime type
 * and building the matching DTO type. Private helpers handle the nested file and barcode values.
 * The completed-assignment converter calls ToAnswerDto once per answer.
 */
using System;
using System.Linq;
using Courier.Converters.Dto.Surveys.Interfaces;
using Courier.Dto.Survey.Advanced.Answer;
using Courier.Models.Survey.Answer;
using Survey.Models.Advanced.Question.MultipleBarcode;
using AnswerDto = Courier.Dto.Survey.Basic.Answer.Answer;
using FileAnswerDto = Courier.Dto.Survey.Basic.Answer.FileAnswer;
using MultipleBarcodeOptionDto = Courier.Dto.Survey.Advanced.Question.MultipleBarcode.MultipleBarcodeOption;
using MultipleBarcodeOptionTypeDto = Courier.Dto.Survey.Advanced.Question.MultipleBarcode.MultipleBarcodeOptionType;

namespace Courier.Converters.Dto.Surveys
{
    public class AnswerDtoConverter : IAnswerDtoConverter
    {
        /// <summary>
        /// A single FileAnswer becomes a SingleFileAnswer that wraps one file DTO, and a
        /// MultipleFileAnswer becomes a FileAnswers list built with the same helper.
        /// Multiple-choice values are copied into a new list. Any answer type not listed throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public AnswerDto ToAnswerDto(Answer answer)
        {
            // Switch arms are tried in order, so an answer whose type derives from an earlier
            // listed type is handled by that earlier arm.
            return answer switch
            {
                TextAnswer textAnswer => new Courier.Dto.Survey.Basic.Answer.TextAnswer(
                    id: textAnswer.Id,
                    value: textAnswer.Value),
                BooleanAnswer booleanAnswer => new Courier.Dto.Survey.Basic.Answer.BooleanAnswer(
                    id: booleanAnswer.Id,
                    value: booleanAnswer.Value),
                NumberAnswer numberAnswer => new Courier.Dto.Survey.Basic.Answer.NumberAnswer(
                    id: numberAnswer.Id,
                    value: numberAnswer.Value),
                MultipleChoiceAnswer multipleChoice => new Courier.Dto.Survey.Basic.Answer.MultipleChoiceAnswer(
                    id: multipleChoice.Id,
                    values: multipleChoice.Values.ToList()),
                FileAnswer fileAnswer => new Courier.Dto.Survey.Basic.Answer.SingleFileAnswer(
                    id: fileAnswer.Id,
                    fileAnswer: ToFileAnswerDto(fileAnswer)),
                MultipleFileAnswer multipleFileAnswers => new Courier.Dto.Survey.Basic.Answer.FileAnswers(
                    id: multipleFileAnswers.Id,
                    fileAnswers: multipleFileAnswers.FileAnswers
                        .Select(ToFileAnswerDto)
                        .ToList()),
                MultipleBarcodeAnswer multipleBarcodeAnswer => new MultipleBarcodesAnswer(
                    id: multipleBarcodeAnswer.Id,
                    values: multipleBarcodeAnswer.Values
                        .Select(ToMultipleBarcodeOptionDto)
                        .ToList()),
                _ => throw new ArgumentOutOfRangeException(nameof(answer))
            };
        }

        /// <summary>
        /// Carries over only the upload id and the file name.
        /// </summary>
        private static FileAnswerDto ToFileAnswerDto(FileAnswer fileAnswer)
        {
            return new FileAnswerDto(
                uploadId: fileAnswer.UploadId,
                filename: fileAnswer.Filename);
        }

        /// <summary>
        /// The input is a barcode option despite the parameter name. Its Id becomes the Barcode,
        /// and its type is mapped to the DTO result.
        /// </summary>
        private static MultipleBarcodeOptionDto ToMultipleBarcodeOptionDto(MultipleBarcodeOption fileAnswer)
        {
            return new MultipleBarcodeOptionDto
            {
                Barcode = fileAnswer.Id,
                Result = ToMultipleBarcodeTypeDto(fileAnswer.Type)
            };
        }

        /// <summary>
        /// Each value maps to the one with the same name except NotFound, which becomes Manco. An
        /// unlisted value throws ArgumentOutOfRangeException with the value attached.
        /// </summary>
        private static MultipleBarcodeOptionTypeDto ToMultipleBarcodeTypeDto(MultipleBarcodeOptionType type)
        {
            return type switch
            {
                MultipleBarcodeOptionType.Scanned =>
                    MultipleBarcodeOptionTypeDto.Scanned,
                MultipleBarcodeOptionType.Unscannable =>
                    MultipleBarcodeOptionTypeDto.Unscannable,
                MultipleBarcodeOptionType.NotFound =>
                    MultipleBarcodeOptionTypeDto.Manco,
                MultipleBarcodeOptionType.Damaged =>
                    MultipleBarcodeOptionTypeDto.Damaged,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }
    }
}
