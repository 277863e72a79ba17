/*
 * Keeps a stack of open survey pages and shows them as presentations. At construction it picks the
 * first page from decision rules, falling back to a default id. Each opened page gets a page
 * service, built from the answers of earlier pages merged with the context, and a presentation
 * published as a change-set stream. Pages, services and presentations sit in three parallel lists
 * that change together. CloseLast pops the top page, or raises Closed when at most one page is
 * left. Finish gathers every page's answers into a SurveyResult on Finished. After Dispose, Open
 * does nothing and the Finished and Closed getters throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using DynamicData;
using Survey.Extensions;
using Survey.Factory;
using Survey.Factory.Interfaces;
using Survey.Models.Basic;
using Survey.Presentation.Interfaces;
using Survey.Services.Interfaces;
using Page = Survey.Models.Basic.Page;

namespace Survey.Services
{
    /// <inheritdoc cref="ISurveyService"/>
    public class SurveyService : ISurveyService, ISurveyNavigator, IDisposable
    {
        private readonly Models.Basic.Survey _survey;
        private readonly IPresentationFactory _presentationFactory;
        private readonly IReadOnlyDictionary<string, object> _context;
        private readonly ISurveyPageServiceFactory _surveyPageServiceFactory;
        /// <summary>
        /// Lock shared by Open, CloseLast, the emission in Finish and Dispose, so list changes,
        /// subject signals and the disposed flag never interleave.
        /// </summary>
        private readonly object _mutex = new();
        /// <summary>
        /// Index i of _pages, _pageServices and _pagePresentations always refers to the same page;
        /// AddPage and RemovePageAt rely on this alignment.
        /// </summary>
        private readonly List<Page> _pages = new();
        private readonly Subject<SurveyResult> _finished = new();
        private readonly Subject<Unit> _closed = new();
        private readonly List<ISurveyPageService> _pageServices = new();
        private readonly SourceList<IPagePresentation> _pagePresentations = new();
        private bool _disposed;

        /// <summary>
        /// Creates a new <see cref="SurveyService"/>.
        /// </summary>
        /// <param name="survey">The survey this surveyService is for</param>
        /// <param name="presentationFactory">Is the <see cref="IPresentationFactory"/> this service should use</param>
        /// <param name="context">
        /// An immutable dictionary in the form of name-value that is provided to prefill the survey answers.
        /// </param>
        /// <param name="surveyPageServiceFactory">
        /// The factory to be used to build the survey pages services.
        /// </param>
        /// <param name="nextPageResolver">
        /// The service that decides the page to show.
        /// </param>
        public SurveyService(
            Models.Basic.Survey survey,
            IPresentationFactory presentationFactory,
            IReadOnlyDictionary<string, object> context,
            ISurveyPageServiceFactory? surveyPageServiceFactory = null,
            INextPageResolver? nextPageResolver = null)
        {
            _survey = survey;
            _presentationFactory = presentationFactory;
            _context = context;
            _surveyPageServiceFactory = surveyPageServiceFactory ?? new SurveyPageServiceFactory();
            
            nextPageResolver ??= new NextPageResolver();
            // A null from the resolver means no decision matched, so FirstPageId is used; either
            // way the id must be a key of _survey.Pages.
            var firstPageId = nextPageResolver.ResolveNextPage(_survey.FirstPageDecisions, _context) ?? _survey.FirstPageId;
        
            AddPage(_survey.Pages[firstPageId]);
        }
        
        /// <inheritdoc />
        public IObservable<IChangeSet<IPagePresentation>> Pages => _pagePresentations.Connect();
        /// <inheritdoc />
        public IObservable<SurveyResult> Finished
        {
            get
            {
                lock (_mutex)
                {
                    // The disposed check and AsObservable run under the same lock, so Dispose
                    // cannot slip in between them.
                    return _finished.IsDisposed
                        ? throw new ObjectDisposedException(nameof(Finished))
                        : _finished.AsObservable();
                }
            }
        }

        /// <inheritdoc />
        public IObservable<Unit> Closed
        {
            get
            {
                lock (_mutex)
                {
                    return _closed.IsDisposed
                        ? throw new ObjectDisposedException(nameof(Closed))
                        : _closed.AsObservable();
                }
            }
        }

        /// <inheritdoc />
        public IReadOnlyList<string> GetPageIds() => _pages.Select(page => page.Id).ToList();

        /// <inheritdoc />
        public IReadOnlyCollection<IPagePresentation> GetPresentations() => _pagePresentations.Items.ToList();

        /// <inheritdoc />
        public void Open(string pageId)
        {
            lock (_mutex)
            {
                if (_disposed)
                {
                    return;
                }
                
                AddPage(_survey.Pages[pageId]);
            }
        }

        /// <inheritdoc />
        public void Open(IEnumerable<string> pageIds)
        {
            lock (_mutex)
            {
                if (_disposed)
                {
                    return;
                }
                
                // Pages are added one at a time, so each later id in the sequence already sees
                // answers from the pages opened before it in this call.
                foreach (var pageId in pageIds)
                {
                    AddPage(_survey.Pages[pageId]);
                }
            }
        }

        /// <inheritdoc />
        public IObservable<Unit> CloseLast()
        {
            // Observable.Start runs the action asynchronously, and the returned observable
            // completes once it has run.
            return Observable.Start(() =>
            {
                lock (_mutex)
                {
                    // With pages [A, B], B is removed and Closed is not raised. With [A] alone,
                    // Closed fires instead, so the first page is never removed here. After Dispose
                    // the subject is disposed too, so nothing happens.
                    if (!_disposed && _pages.Count > 1)
                    {
                        RemovePageAt(_pages.Count - 1);
                    }
                    else if (!_closed.IsDisposed)
                    {
                        _closed.OnNext(Unit.Default);
                    }
                }
            });
        }

        /// <inheritdoc />
        public IObservable<Unit> Finish() =>
            Observable.Start(CollectAnswers)
                .Do(answers =>
                {
                    // CollectAnswers runs asynchronously through Observable.Start. Only the
                    // emission is locked, and a result produced after Dispose is dropped rather
                    // than raised on a disposed subject. PublishLast lets every subscriber share
                    // this single run and its last value.
                    lock (_mutex)
                    {
                        if (!_finished.IsDisposed)
                        {
                            _finished.OnNext(new SurveyResult(_survey.Id, answers));
                        }
                    }
                })
                .Select(_ => Unit.Default)
                .PublishLast()
                .PermanentConnect();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only managed resources are released, and only when disposing is true. Page services are
        /// removed from the list, not disposed. Setting _disposed under the lock makes later Open
        /// and CloseLast calls see it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }
            
            lock (_mutex)
            {
                _pageServices.Clear();
                _pagePresentations.Dispose();
                _finished.Dispose();
                _closed.Dispose();
                _disposed = true;
            }
        }

        private void AddPage(Page page)
        {
            _pages.Add(page);
            // Answers are collected before the new page service is added, so the page receives
            // only the answers of pages opened before it, merged with the context. If two answers
            // share an Id, ToDictionary throws ArgumentException. An answer takes precedence over
            // a context value with the same key.
            var pageService = _surveyPageServiceFactory
                .Create(page, this, _presentationFactory, CollectAnswers()
                    .ToDictionary(answer => answer.Id, answer => answer.Value)
                    .Concat(_context)
                    .GroupBy(pair => pair.Key, (key, pairs) => pairs.First())
                    .ToDictionary(
                        pair => pair.Key, 
                        pair => pair.Value
                    )
                );
            // The service and presentation are appended after the page, at the same index, which
            // keeps the three lists aligned.
            _pageServices.Add(pageService);
            // Adding to the SourceList pushes an add change to subscribers of Pages.
            _pagePresentations.Add(_presentationFactory.CreatePagePresentation(pageService));
        }

        /// <summary>
        /// Removes the same index from all three lists, so a caller must pass a valid index;
        /// removing the presentation emits a remove change on Pages.
        /// </summary>
        private void RemovePageAt(int index)
        {
            _pages.RemoveAt(index);
            _pageServices.RemoveAt(index);
            _pagePresentations.RemoveAt(index);
        }

        /// <summary>
        /// Flattens answers from every page service in opening order into a new list. Finish uses
        /// it for the result, and AddPage uses it for the prefill of a new page.
        /// </summary>
        private IReadOnlyCollection<Answer> CollectAnswers() =>
            _pageServices.SelectMany(pageService => pageService.CollectAnswers()).ToList();
    }
}
