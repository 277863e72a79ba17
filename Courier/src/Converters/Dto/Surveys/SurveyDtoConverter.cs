/*
 * Turns a survey DTO into the survey model. Each page DTO becomes a model page keyed by its id,
 * and each page's components are converted by matching their concrete type. Navigation decisions,
 * both for the survey start and per page, go through an injected converter. Component conversion
 * recurses into list children and tracks its depth in instance state, so one instance must not
 * convert two surveys at the same time. Unknown component types or enum values throw
 * ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Courier.Converters.Dto.Surveys.Interfaces;
using Courier.Dto.Survey.Basic;
using Splat;
using Survey.Models.Basic.Condition.Input;
using Survey.Models.Basic.Question;
using BinaryOperator = Survey.Models.Basic.Condition.BinaryOperator;
using ICondition = Survey.Models.Basic.Condition.ICondition;

namespace Courier.Converters.Dto.Surveys
{
    public class SurveyDtoConverter : ISurveyDtoConverter
    {
        // used to prevent a stack overflow when the list contains recursion.
        private const byte MaximumRecursion = 100;
        /// <summary>
        /// Current nesting depth of ToComponent calls, raised on entry and lowered on each normal
        /// return. The depth check stops it at 101, well inside the byte range.
        /// </summary>
        private byte _recursionCounter;

        private readonly INavigationDecisionDtoConverter _navigationDecisionDtoConverter;

        /// <summary>
        /// Without an argument, the navigation-decision converter is fetched from Splat's service
        /// locator, so it must be registered there before construction.
        /// </summary>
        public SurveyDtoConverter(INavigationDecisionDtoConverter navigationDecisionDtoConverter = null)
        {
            _navigationDecisionDtoConverter = navigationDecisionDtoConverter ??
                Locator.Current.GetService<INavigationDecisionDtoConverter>();
        }

        public Survey.Models.Basic.Survey ToSurvey(Courier.Dto.Survey.Basic.Survey surveyDto)
        {
            var id = surveyDto.Id;
            // ToDictionary throws if two converted pages share an Id. The keys come from the model
            // pages, which take their ids from the DTOs.
            var pages = surveyDto.Pages.Values
                .Select(ToPage).ToDictionary(page => page.Id);
            var firstPageId = surveyDto.FirstPageId;
            // A null decision list stays null rather than becoming empty.
            var firstPageDecisions = surveyDto.FirstPageDecisions?.Select(
                _navigationDecisionDtoConverter.ToNavigationDecision)
                .ToList();

            return new Survey.Models.Basic.Survey(
                id,
                pages,
                firstPageId,
                firstPageDecisions);
        }

        private Survey.Models.Basic.Page ToPage(Courier.Dto.Survey.Basic.Page pageDto)
        {
            var id = pageDto.Id;
            var title = pageDto.Title;
            // Unlike navigation decisions, a null component list is not tolerated, because Select
            // throws on it.
            var components = pageDto.Components
                .Select(ToComponent).ToList();
            var navigationDecisions = pageDto.NavigationDecisions?.Select(
                _navigationDecisionDtoConverter.ToNavigationDecision)
                .ToList();
            var defaultNextPageId = pageDto.DefaultNextPageId;

            // The fourth page argument is always null from this converter.
            return new Survey.Models.Basic.Page(
                id,
                title,
                components,
                null,
                navigationDecisions,
                defaultNextPageId);
        }

        private Survey.Models.Basic.Component ToComponent(Component componentDto)
        {
            // Count the amount of times this method is called recursively.
            _recursionCounter++;

            Survey.Models.Basic.Component result;

            switch (componentDto) {
                // Lists are the only recursive case, and they return directly because they lower
                // the counter themselves. Every other case breaks to the shared decrement at the
                // end of the method.
                case ListComponent list: {
                    // to prevent a stack overflow:
                    // don't add list children after 100 iterations.
                    List<Survey.Models.Basic.Component> components = new List<Survey.Models.Basic.Component>();
                    // Worked example: the outermost component runs at depth 1. A list reached at
                    // depth 101 fails this check and becomes an empty List, so its whole subtree
                    // is dropped instead of recursing further.
                    if (_recursionCounter <= MaximumRecursion)
                        components.AddRange(list.Children.Select(ToComponent));

                    // Decrease iteration counter because the creation of the list is done.
                    _recursionCounter--;

                    return new Survey.Models.Basic.List(components);
                }
                case LabelComponent label: {
                    result = new Survey.Models.Basic.Label(label.Value);
                    break;
                }
                case Courier.Dto.Survey.Basic.Question.BooleanInput boolean: {
                    result = new Survey.Models.Basic.Question.Boolean(
                        boolean.Id,
                        boolean.Mandatory,
                        boolean.Default);
                    break;
                }
                case Courier.Dto.Survey.Basic.Question.DateTimeInput dateTime: {
                    result = new Survey.Models.Basic.Question.DateTime(
                        dateTime.Id,
                        dateTime.Mandatory,
                        ToDateTimeInputKind(dateTime.Kind),
                        dateTime.Default,
                        dateTime.Min,
                        dateTime.Max);
                    break;
                }
                case Courier.Dto.Survey.Basic.Question.Duration duration: {
                    result = new Survey.Models.Basic.Question.Duration(
                        duration.Id,
                        duration.Mandatory,
                        duration.Default,
                        duration.Min,
                        duration.Max);
                    break;
                }
                case Courier.Dto.Survey.Basic.Question.DrawingInput drawing: {
                    // A missing default drawing stays null. Otherwise its filename and id are
                    // carried into a model FileResult.
                    result = new Survey.Models.Basic.Question.Drawing(
                        drawing.Id, 
                        drawing.Mandatory, 
                        drawing.Default != null ? ToFileResult(drawing.Default) : null);
                    break;
                }
                case Courier.Dto.Survey.Basic.Question.FileInput file: {
                    // The supported extensions are copied into a new list, so the model does not
                    // hold the DTO's collection.
                    result = new Survey.Models.Basic.Question.File(
                        file.Id,
                        file.Mandatory,
                        new List<string>(file.SupportedExtensions),
                        file.AmountMin,
                        file.AmountMax,
                        file.SizeMegabytesMax);
                    break;
                }
                case Courier.Dto.Survey.Basic.Question.MultipleChoiceInput multipleChoice: {
                    // Options and defaults are converted separately, so default entries become new
                    // option objects with the same id and value rather than references to the
                    // converted options.
                    result = new Survey.Models.Basic.Question.MultipleChoice(
                        multipleChoice.Id,
                        multipleChoice.Mandatory,
                        multipleChoice.Options.Select(ToMultipleChoiceOption).ToList(),
                        multipleChoice.Default?.Select(ToMultipleChoiceOption).ToList(),
                        multipleChoice.Min,
                        multipleChoice.Max);
                    break;
                }
                case Courier.Dto.Survey.Basic.Question.NumberInput number: {
                    result = new Survey.Models.Basic.Question.Number(
                        number.Id,
                        number.Mandatory,
                        number.Default,
                        number.Precision,
                        number.Min,
                        number.Max,
                        number.Placeholder);
                    break;
                }
                case Courier.Dto.Survey.Advanced.Question.StepperInput stepper: {
                    // The stepper carries its title through, in addition to the usual id,
                    // mandatory flag, default and bounds.
                    result = new Survey.Models.Advanced.Question.Stepper(
                        stepper.Id,
                        stepper.Mandatory,
                        stepper.Default,
                        stepper.Min,
                        stepper.Max,
                        stepper.Title);
                    break;
                }
                case Courier.Dto.Survey.Basic.Question.TextInput text: {
                    result = new Survey.Models.Basic.Question.Text(
                        text.Id,
                        text.Mandatory,
                        text.Default,
                        text.Min,
                        text.Max,
                        text.Placeholder);
                    break;
                }
                case Courier.Dto.Survey.Advanced.Question.BarcodeInput barcode: {
                    // A single barcode question keeps only its id, mandatory flag and bounds; no
                    // default is passed on.
                    result = new Survey.Models.Advanced.Question.Barcode(
                        barcode.Id,
                        barcode.Mandatory,
                        barcode.Min,
                        barcode.Max);
                    break;
                }
                case Courier.Dto.Survey.Advanced.Question.MultipleBarcode.MultipleBarcodesInput multipleBarcodes: {
                    // The barcode list is copied. A null default list stays null, and each default
                    // entry has its result state mapped.
                    result = new Survey.Models.Advanced.Question.MultipleBarcode.MultipleBarcode(
                        multipleBarcodes.Id,
                        multipleBarcodes.Mandatory,
                        new List<string>(multipleBarcodes.Barcodes),
                        multipleBarcodes.Default?.Select(ToMultipleBarcodeOption).ToList());
                    break;
                }
                case Courier.Dto.Survey.Advanced.Question.PhotoInput photo: {
                    // A photo question keeps only its id, mandatory flag and amount bounds.
                    result = new Survey.Models.Advanced.Question.Photo(photo.Id, photo.Mandatory, photo.AmountMin, photo.AmountMax);
                    break;
                }
                default:
                    // A null or unrecognised component type throws here.
                    throw new ArgumentException();
            }

            _recursionCounter--;
            return result;
        }

        /// <summary>
        /// Only Date and DateTime are mapped; other enum values throw.
        /// </summary>
        private DateTimeInputKind ToDateTimeInputKind(Courier.Dto.Survey.Basic.Question.DateTimeInputKind kind) => kind switch {
            Courier.Dto.Survey.Basic.Question.DateTimeInputKind.Date => DateTimeInputKind.Date,
            Courier.Dto.Survey.Basic.Question.DateTimeInputKind.DateTime => DateTimeInputKind.DateTime,
            _ => throw new ArgumentException()
        };

        private MultipleChoiceOption ToMultipleChoiceOption(
            Courier.Dto.Survey.Basic.Question.MultipleChoiceOption option)
        {
            return new MultipleChoiceOption(option.Id, option.Value);
        }

        private FileResult ToFileResult(Courier.Dto.Survey.Basic.Question.FileResult fileResult) {
            // The model constructor takes the filename first and the id second.
            return new FileResult(fileResult.Filename, fileResult.Id);
        }

        private static Survey.Models.Advanced.Question.MultipleBarcode.MultipleBarcodeOption ToMultipleBarcodeOption(
            Courier.Dto.Survey.Advanced.Question.MultipleBarcode.MultipleBarcodeOption option) {
            return new Survey.Models.Advanced.Question.MultipleBarcode.MultipleBarcodeOption(option.Barcode, ToMultipleBarcodeOptionType(option.Result));
        }
        
        /// <summary>
        /// Maps the four option states one-to-one by name: Scanned, Unscannable, Manco and Damaged.
        /// Any other value throws.
        /// </summary>
        private static Survey.Models.Advanced.Question.MultipleBarcode.MultipleBarcodeOptionType ToMultipleBarcodeOptionType(
            Courier.Dto.Survey.Advanced.Question.MultipleBarcode.MultipleBarcodeOptionType type) => type switch
        {
            Courier.Dto.Survey.Advanced.Question.MultipleBarcode.MultipleBarcodeOptionType.Scanned =>
                Survey.Models.Advanced.Question.MultipleBarcode.MultipleBarcodeOptionType.Scanned,
            Courier.Dto.Survey.Advanced.Question.MultipleBarcode.MultipleBarcodeOptionType.Unscannable =>
                Survey.Models.Advanced.Question.MultipleBarcode.MultipleBarcodeOptionType.Unscannable,
            Courier.Dto.Survey.Advanced.Question.MultipleBarcode.MultipleBarcodeOptionType.Manco =>
                Survey.Models.Advanced.Question.MultipleBarcode.MultipleBarcodeOptionType.Manco,
            Courier.Dto.Survey.Advanced.Question.MultipleBarcode.MultipleBarcodeOptionType.Damaged =>
                Survey.Models.Advanced.Question.MultipleBarcode.MultipleBarcodeOptionType.Damaged,
            _ => throw new ArgumentException()
        };
    }
}
