/*
 * Supplies the presentation objects SurveyService builds each page from, without any UI. Typed
 * inputs come pre-filled from the answers dictionary given to the constructor, and the survey
 * tests rely on those values being read as the user's answers when a page is submitted. The page
 * presentation keeps only the page service, so tests can call Submit or Discard on it.
 */
using System.Collections.Generic;
using Survey.Factory.Interfaces;
using Survey.Models.Basic;
using Survey.Models.Basic.Question.Interfaces;
using Survey.Presentation.Interfaces;
using Survey.Services.Interfaces;

namespace Survey.Tests
{
    /// <summary>
    /// Presentation factory for the tests: every input is shown pre-filled with the answer given
    /// for its id, or left empty.
    /// </summary>
    internal sealed class Presentations : IPresentationFactory
    {
        /// <summary>
        /// Keyed by input id. The same dictionary serves every page the service creates.
        /// </summary>
        private readonly IReadOnlyDictionary<string, object> _answers;

        public Presentations(IReadOnlyDictionary<string, object> answers) => _answers = answers;

        public IPagePresentation CreatePagePresentation(ISurveyPageService surveyPageService) =>
            new PagePresentation(surveyPageService);

        public IComponentPresentation CreatePresentation(Component component) => new Shown();

        /// <summary>
        /// Untyped inputs always start empty, whatever the answers hold.
        /// </summary>
        public IComponentPresentation<object> CreateInputPresentation(IInput input) => new Field<object>();

        /// <summary>
        /// A missing id yields default(TInput). Unboxing needs the exact stored type, so an answer
        /// stored as int fails for an input typed double.
        /// </summary>
        public IComponentPresentation<TInput> CreateInputPresentation<TInput>(IInput<TInput> input) =>
            new Field<TInput> { Input = _answers.TryGetValue(input.Id, out var answer) ? (TInput)answer : default };

        public IComponentPresentation CreateListPresentation(List list,
            IReadOnlyCollection<IComponentPresentation> components) => new Shown();
    }

    /// <summary>
    /// Tests fetch the last of these to reach the service of the page currently shown.
    /// </summary>
    internal sealed record PagePresentation(ISurveyPageService Service) : IPagePresentation;

    internal sealed class Shown : IComponentPresentation
    {
    }

    internal sealed class Field<TInput> : IComponentPresentation<TInput>
    {
        public TInput Input { get; set; }
    }
}
