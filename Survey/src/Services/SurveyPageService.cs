/*
 * Builds presentations for a survey page's components through a factory, collects and validates
 * the values users entered, and on submit either opens the next page or finishes the survey. The
 * constructor walks the component tree once. Lists become private wrappers that pair the factory's
 * list presentation with their child pairs. These are flattened depth-first for answer collection,
 * while Components exposes only top-level presentations with the wrappers stripped. Submit runs
 * CollectAnswers, passes the answers and the context to the next-page resolver, and drives the
 * navigator. Reflection picks generic factory methods and reads presentation values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reflection;
using Survey.Extensions;
using Survey.Factory.Interfaces;
using Survey.Models.Basic;
using Survey.Models.Basic.Question;
using Survey.Presentation.Interfaces;
using Survey.Services.Interfaces;

namespace Survey.Services
{
    public class SurveyPageService : ISurveyPageService
    {
        /// <summary>
        /// Depth limit for both recursive walks. A byte is enough because each counter stops rising
        /// at 101, and a list at that depth gets no children.
        /// </summary>
        private const byte MaxRecursiveCalls = 100;

        /// <summary>
        /// Depth-first flattening of the page tree: each list contributes its own list presentation
        /// followed by those of its descendants, so CollectAnswers reaches inputs nested inside
        /// lists.
        /// </summary>
        private readonly IReadOnlyCollection<(Component component, IComponentPresentation presentation)> _componentsWithUnwrappedLists;
        private readonly ISurveyNavigator _surveyNavigator;
        /// <summary>
        /// Extra values offered to the next-page resolver alongside the answers; this class never
        /// modifies them.
        /// </summary>
        private readonly IReadOnlyDictionary<string, object> _context;
        private readonly INextPageResolver _nextPageResolver;
        private readonly IValidationService _validationService;

        /// <summary>
        /// Current nesting depth while presentations are built. It is incremented on entry to each
        /// recursive call and decremented before that call returns, so it is back to 0 between
        /// top-level calls.
        /// </summary>
        private byte _presentationRecursionCounter;
        private byte _listUnwrappingRecursionCounter;

        public SurveyPageService(
            Page page,
            ISurveyNavigator surveyNavigator,
            IPresentationFactory presentationFactory,
            IReadOnlyDictionary<string, object> context,
            IValidationService validationService = null,
            INextPageResolver nextPageResolver = null)
        {
            Page = page;
            _surveyNavigator = surveyNavigator;
            _context = context;
            _validationService = validationService ?? new ValidationService();
            _nextPageResolver = nextPageResolver ?? new NextPageResolver();

            // The flattened pairs and Components both derive from componentPairs, so each
            // presentation is created once and the same instance appears in both views.
            var componentPairs = page.Components
                .SelectMany(component => CreatePresentationRecursive(component, presentationFactory)).ToList();
            _componentsWithUnwrappedLists = componentPairs
                .SelectMany(UnwrapComponent).ToList();
            // Top-level only: presentations nested in a list are reached through the list
            // presentation the factory built, not through this collection.
            Components = componentPairs.Select(component =>
            {
                var (_, presentation) = component;
                if (presentation is ListPresentationWrapper listPresentationWrapper)
                    return listPresentationWrapper.ListPresentation;
                return presentation;
            }).ToList();
        }

        /// <summary>
        /// Unwraps ListPresentationWrapper. Custom components cannot interact with ListPresentationWrapper so it has to be separated
        /// from the list of components pretented to an implementator.
        /// </summary>
        /// <param name="componentPair">Component pair to unwarp if it is wrapped ListPresentationWrapper</param>
        /// <returns>Component pair with unwrapped content</returns>
        private IEnumerable<(Component component, IComponentPresentation presentation)> UnwrapComponent(
            (Component component, IComponentPresentation presentation) componentPair)
        {
            _listUnwrappingRecursionCounter++;
            if (!(componentPair.presentation is ListPresentationWrapper presentationWrapper))
            {
                _listUnwrappingRecursionCounter--;
                return new[] {componentPair};
            }


            var unwrappedChildren = new List<(Component, IComponentPresentation)>();
            // Beyond 100 nested levels a list's descendants are left out of the flattened
            // sequence, but its own list presentation is still emitted.
            if (_listUnwrappingRecursionCounter <= MaxRecursiveCalls)
            {
                unwrappedChildren.AddRange(presentationWrapper.Children.SelectMany(UnwrapComponent));
            }

            _listUnwrappingRecursionCounter--;
            // Example: a list holding inputs A and B yields (list, listPresentation), then (A, a),
            // then (B, b).
            return new[] {(componentPair.component, presentationWrapper.ListPresentation)}.Concat(unwrappedChildren);
        }

        public Page Page { get; }

        public IReadOnlyCollection<IComponentPresentation> Components { get; }

        public IObservable<IReadOnlyCollection<Answer>> Submit()
        {
            // Observable.Start runs CollectAnswers on Rx's default scheduler, so an exception from
            // validation or reflection reaches subscribers as OnError and no navigation happens.
            // PublishLast shares one run and hands the final answers to later subscribers.
            return Observable
                .Start(CollectAnswers)
                .SelectMany(answers =>
                {
                    // Answers and context are merged into one dictionary; an answer takes
                    // precedence over a context value with the same key, and duplicate answer Ids
                    // throw.
                    var nextPage = _nextPageResolver.ResolveNextPage(Page,
                        answers.ToDictionary(answer => answer.Id, answer => answer.Value)
                            .Concat(_context).GroupBy(pair => pair.Key, (key, pairs) => pairs.First())
                            .ToDictionary(pair => pair.Key, pair => pair.Value));

                    // A null next page ends the survey. In that case the answers are emitted once
                    // for each value Finish produces, rather than straight after Open.
                    if (nextPage != null)
                    {
                        _surveyNavigator.Open(nextPage);
                        return Observable.Return(answers);
                    }

                    return _surveyNavigator.Finish().Select(_ => answers);
                })
                .PublishLast().PermanentConnect();
        }

        public IObservable<Unit> Discard()
        {
            // Delegates entirely to the navigator; no answers are collected or validated.
            return _surveyNavigator.CloseLast();
        }

        public IReadOnlyCollection<Answer> CollectAnswers()
        {
            // Only Input components yield answers, in depth-first page order. List and other
            // non-input components are skipped, and each value is validated before its Answer is
            // built.
            return _componentsWithUnwrappedLists
                .Where(componentWithPresentation => componentWithPresentation.component is Input).Select(
                    componentWithPresentation =>
                    {
                        var (component, presentation) = componentWithPresentation;
                        return (input: (Input) component, presentation);
                    }).Select(inputWithPresentation =>
                {
                    var (input, presentation) = inputWithPresentation;
                    var value = GetInputPresentationValue(presentation);
                    _validationService.Validate(input, value);
                    return new Answer(input.Id, value);
                }).ToList();
        }

        private IReadOnlyCollection<(Component component, IComponentPresentation presentation)>
            CreatePresentationRecursive(Component component,
                IPresentationFactory presentationFactory)
        {
            // A non-list component undoes the increment at once, while a list keeps it as its
            // children are built, so the counter equals the list's nesting depth.
            _presentationRecursionCounter++;
            if (!(component is List list))
            {
                _presentationRecursionCounter--;
                var presentationWithoutRecursion = CreatePresentation(component, presentationFactory);
                return new[] {(component, presentationWithoutRecursion)};
            }

            var children = new List<(Component component, IComponentPresentation presentation)>(list.Children.Count);
            if (_presentationRecursionCounter <= MaxRecursiveCalls)
            {
                // At depth 101 the list is built with an empty child collection.
                children.AddRange(list.Children.SelectMany(child => CreatePresentationRecursive(child, presentationFactory)));
            }

            // Nested wrappers are replaced by their list presentations, so the factory never
            // receives a ListPresentationWrapper.
            var presentations = children.Select(child =>
                child.presentation is ListPresentationWrapper wrapper ? wrapper.ListPresentation : child.presentation).ToList();
            _presentationRecursionCounter--;

            var presentation = new ListPresentationWrapper(
                presentationFactory.CreateListPresentation(list, presentations), children);

            return new[] {(component, (IComponentPresentation) presentation)}.ToList();
        }

        private static IComponentPresentation CreatePresentation(Component component,
            IPresentationFactory presentationFactory)
        {
            if (!(component is Input input))
            {
                return presentationFactory.CreatePresentation(component);
            }

            // Looks for a generic interface on the input's runtime type whose generic definition
            // matches IInput<>. If none is found, the non-generic factory method is used.
            var inputInterfaceType = input.GetType().GetInterfaces().Where(i => i.IsGenericType).FirstOrDefault(i =>
                i.GetGenericTypeDefinition().IsAssignableFrom(typeof(Models.Basic.Question.Interfaces.IInput<>)));

            if (inputInterfaceType == null)
            {
                return presentationFactory.CreateInputPresentation((Models.Basic.Question.Interfaces.IInput) input);
            }

            var genericType = inputInterfaceType.GetGenericArguments();
            // The factory's runtime type must declare exactly one generic method definition, or
            // Single throws. That method is closed over the input's type arguments and invoked
            // with the component; for example, an IInput<int> input gets the method instantiated
            // with int.
            var inputMethod = presentationFactory.GetType().GetMethods().Where(m => m.IsGenericMethodDefinition).Single()
                .MakeGenericMethod(genericType);
            return (IComponentPresentation) inputMethod.Invoke(presentationFactory, new object[] {component});
        }

        private static object GetInputPresentationValue(IComponentPresentation presentation)
        {
            // Reads the single property declared by the presentation's IComponentPresentation<T>
            // interface. GetProperties on an interface returns only that interface's own members,
            // so Single throws if it declares none or several. A presentation without the generic
            // interface yields null.
            var inputInterfaceType = presentation.GetType().GetInterfaces().Where(i => i.IsGenericType)
                .FirstOrDefault(generic => generic.GetGenericTypeDefinition()
                    .IsAssignableFrom(typeof(IComponentPresentation<>)));
            if (inputInterfaceType == null)
                return null;
            var properties = inputInterfaceType.GetProperties().Single();
            return properties.GetValue(presentation);
        }

        /// <summary>
        /// Pairs the factory's list presentation with the child pairs it was built from. It never
        /// leaves this class, because Components and the flattened pairs hold the inner
        /// ListPresentation instead.
        /// </summary>
        private class ListPresentationWrapper : IComponentPresentation
        {
            public ListPresentationWrapper(IComponentPresentation listPresentation,
                IReadOnlyCollection<(Component component, IComponentPresentation presentation)> children)
            {
                ListPresentation = listPresentation;
                Children = children;
            }

            public IComponentPresentation ListPresentation { get; }
            public IReadOnlyCollection<(Component component, IComponentPresentation presentation)> Children { get; }
        }
    }
}
