/*
 * Maps survey model objects to the view models that display them, so a survey service can build
 * its screens from models alone. Pages, labels, typed inputs and lists each have their own method.
 * A model with no matching view model throws ArgumentOutOfRangeException instead of returning
 * null. The generic input method picks a view model by the input's runtime type and casts it to
 * the presentation type the caller asked for. A list presentation wraps child presentations the
 * caller has already built, so children must be created before their list.
 */
using System;
using System.Collections.Generic;
using Courier.ViewModels.Survey;
using Courier.ViewModels.Survey.Advanced.Question;
using Courier.ViewModels.Survey.Basic;
using Courier.ViewModels.Survey.Basic.Question;
using Survey.Factory.Interfaces;
using Survey.Models.Advanced.Question.MultipleBarcode;
using Survey.Models.Basic;
using Survey.Models.Basic.Question;
using Survey.Models.Basic.Question.Interfaces;
using Survey.Presentation.Interfaces;
using Survey.Services.Interfaces;
using MultipleChoiceViewModel = Courier.ViewModels.Survey.Basic.Question.MultipleChoiceViewModel;
using TextViewModel = Courier.ViewModels.Survey.Basic.Question.TextViewModel;

namespace Courier.Factory
{
    public class PresentationFactory : IPresentationFactory
    {
        public IPagePresentation CreatePagePresentation(ISurveyPageService surveyPageService)
            => new SurveyPageViewModel(surveyPageService);

        /// <summary>
        /// Only Label components are supported. Any other component, and a null one, fails the
        /// pattern and throws.
        /// </summary>
        public IComponentPresentation CreatePresentation(Component component)
            => component is Label label
                ? new LabelViewModel(label)
                : throw new ArgumentOutOfRangeException(nameof(component));

        /// <summary>
        /// Every call to this non-generic overload throws, so callers must use the generic overload
        /// with a typed input.
        /// </summary>
        public IComponentPresentation<object> CreateInputPresentation(IInput input)
            => throw new ArgumentOutOfRangeException(nameof(input));

        /// <summary>
        /// The first case that matches the concrete question type wins, and a null input falls
        /// through to the throwing default. The cast to IComponentPresentation&lt;TInput&gt; is
        /// checked at runtime. If the chosen view model does not present TInput, an
        /// InvalidCastException is thrown instead of ArgumentOutOfRangeException.
        /// </summary>
        public IComponentPresentation<TInput> CreateInputPresentation<TInput>(IInput<TInput> input)
            => input switch
            {
                Survey.Models.Basic.Question.Boolean boolean => (IComponentPresentation<TInput>)new BooleanViewModel(boolean),
                Survey.Models.Basic.Question.DateTime dateTime => (IComponentPresentation<TInput>)new DateTimeViewModel(dateTime),
                Survey.Models.Basic.Question.Duration duration => (IComponentPresentation<TInput>)new DurationViewModel(duration),
                Survey.Models.Basic.Question.MultipleChoice multipleChoice => (IComponentPresentation<TInput>)new MultipleChoiceViewModel(multipleChoice),
                Survey.Models.Basic.Question.Number number => (IComponentPresentation<TInput>)new NumberViewModel(number),
                Survey.Models.Advanced.Question.Stepper stepper => (IComponentPresentation<TInput>)new StepperViewModel(stepper),
                Survey.Models.Basic.Question.Text text => (IComponentPresentation<TInput>)new TextViewModel(text),
                Drawing drawing => (IComponentPresentation<TInput>)new DrawingViewModel(drawing),
                Survey.Models.Basic.Question.File file => (IComponentPresentation<TInput>)new FileViewModel(file),
                Survey.Models.Advanced.Question.Barcode barcode => (IComponentPresentation<TInput>)new BarcodeViewModel(barcode),
                MultipleBarcode multipleBarcode => (IComponentPresentation<TInput>)new MultipleBarcodeViewModel(multipleBarcode),
                Survey.Models.Advanced.Question.Photo question => (IComponentPresentation<TInput>)new PhotoViewModel(question),
                _ => throw new ArgumentOutOfRangeException(nameof(input))
            };

        /// <summary>
        /// The given child presentations are passed straight to the list view model; this method
        /// does not build them.
        /// </summary>
        public IComponentPresentation CreateListPresentation(Survey.Models.Basic.List list, IReadOnlyCollection<IComponentPresentation> components)
            => new ListViewModel(list, components);
    }
}
