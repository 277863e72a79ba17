/*
 * Hosts a survey as a stack of child page fragments and keeps that stack in step with the view
 * model's page list. Each page added to the survey service's Pages adds a child fragment, and each
 * page removed takes its fragment away. Back presses close the whole survey when at most one page
 * is shown, and otherwise go to the top page. On recreation, ids and page ids come back from the
 * saved bundle. The child fragments the fragment manager restored, which have no view model yet,
 * are then filled in order once the survey service exists.
 */
using System;
using System.Linq;
using Android.OS;
using AndroidX.Navigation.Fragment;
using Android.Views;
using AndroidX.Activity;
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using Courier.Droid.Services;
using Courier.Droid.Services.Interfaces;
using Courier.Droid.Services.Navigation;
using Courier.Droid.Views.Survey.Basic;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.ViewModels.Survey;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using ReactiveUI.AndroidX;
using System.Collections.Generic;
using Courier.ViewModels.Survey.Basic;
using Courier.Resources;
using Courier.Services.Interfaces;
using EvriNor.Mobile.Core.Constants;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Models;
using EvriNor.Mobile.Core.Platforms.Android.Services.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.Views.Interfaces;
using Survey.Presentation.Interfaces;
using Survey.Services.Interfaces;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using AndroidX.Fragment.App;
using EvriNor.Mobile.Core.Initializers.Interfaces;
using Splat;

namespace Courier.Droid.Views
{
    public class SurveyFragment : ReactiveFragment<SurveyViewModel>, IPageView<SurveyViewModel>, ILoggingView
    {
        /// <summary>
        /// Back handler tied to the fragment's lifecycle through the dispatcher, so it stops
        /// receiving presses once the fragment is destroyed.
        /// </summary>
        private class BackPressedCallback : OnBackPressedCallback
        {
            private readonly SurveyFragment _surveyFragment;

            /// <summary>
            /// Constructor used by the Android runtime for an existing Java object; it leaves
            /// _surveyFragment null, which is why HandleOnBackPressed returns early on null.
            /// </summary>
            public BackPressedCallback(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) 
                : base(javaReference, transfer)
            {
            }
            
            public BackPressedCallback(SurveyFragment surveyFragment)
                : base(true)
            {
                _surveyFragment = surveyFragment;
            }
            
            public override void HandleOnBackPressed()
            {
                if (_surveyFragment == null) return;
                
                // With zero or one page shown, leaving the page means leaving the survey, so the
                // cache is cleared before navigating up; with more pages, the last-added child
                // fragment handles the press itself.
                if (_surveyFragment.PageFragments.Count <= 1)
                {
                    _surveyFragment._surveyCacheService.ClearCache();
                    Navigation.FindNavController(_surveyFragment.View).NavigateUp();
                }
                else {
                    _surveyFragment.PageFragments.LastOrDefault()?.OnBackPressed();
                }
            }
        }
        
        /// <summary>
        /// Bundle key for the ordered list of open page ids; the restore loop in OnCreate pairs
        /// them with child fragments in the same order.
        /// </summary>
        const string SurveyPagesKey = "SurveyPagesKey";
        
        const string CompanyIdKey = "CompanyIdKey";
        const string RouteIdKey = "RouteIdKey";
        const string SurveyIdKey = "SurveyIdKey";
        const string CallerIdKey = "CallerIdKey";

        /// <summary>
        /// Completes once page initialization has run; PublishLast with PermanentConnect starts it
        /// at construction and replays the result to every later subscriber, so OnCreateView gets
        /// it even if it finished earlier.
        /// </summary>
        private readonly IObservable<Unit> _creation;
        private readonly ISurveyCacheService _surveyCacheService = Locator.Current.GetService<ISurveyCacheService>();
        private readonly INativeAlertService _alertService = Locator.Current.GetService<INativeAlertService>();
        
        /// <summary>
        /// Owned by the view: created in OnCreateView and disposed in OnDestroyView, so page-list
        /// subscriptions never outlive the layout they change.
        /// </summary>
        private CompositeDisposable _viewCreationSubscriptions;
        /// <summary>
        /// Owned by the fragment: holds the restore pipeline and is disposed only in OnDestroy, so
        /// a restore can finish across view recreation.
        /// </summary>
        private CompositeDisposable _creationSubscriptions;
        public SurveyFragment()
        {
            _creation = Locator.Current.GetService<IPageViewInitializer>()
                               .InitAsync(this, RxApp.TaskpoolScheduler)
                               .PublishLast()
                               .PermanentConnect();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Passing this as lifecycle owner removes the callback automatically when the fragment
            // is destroyed.
            RequireActivity()
                .OnBackPressedDispatcher
                .AddCallback(this, new BackPressedCallback(this));
            
            _creationSubscriptions = new CompositeDisposable();
            if (savedInstanceState != null)
            {
                ViewModel = new SurveyViewModel(
                    routeId: savedInstanceState.GetString(RouteIdKey),
                    companyId: savedInstanceState.GetString(CompanyIdKey),
                    surveyId: savedInstanceState.GetString(SurveyIdKey),
                    callerId: savedInstanceState.GetString(CallerIdKey),
                    context: savedInstanceState.GetSurveyContext());
                
                _alertService.RegisterAlert(ViewModel.ErrorConfirmation, Context);
                               
                // Null when the survey service was null at save time, in which case no restore
                // runs and the pages are not rebuilt from the bundle.
                var pageIds = savedInstanceState
                    .GetStringArrayList(SurveyPagesKey);
                
                if (pageIds != null)
                {
                    // Waits for the first non-null survey service and then runs once on the main
                    // thread, because fragment view models are touched there.
                    this.WhenAnyValue(x => x.ViewModel.SurveyService)
                        .Where(surveyService => surveyService != null)
                        .Take(1)
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .SelectMany(surveyService => {
                            try {
                                foreach (var s in pageIds) {
                                    // Each saved id takes the next child fragment that still lacks
                                    // a view model; if none is left, First throws and the catch
                                    // shows the error alert instead.
                                    var fragment = PageFragments.First(f => f.ViewModel == null);
                                    // Opening a page adds it to Pages, but OnItemAdded skips it
                                    // while a fragment still lacks a view model, so no duplicate
                                    // fragment is created for it.
                                    if (!surveyService.GetPageIds().Contains(s)) {
                                        surveyService.Open(s);
                                    }
                                    
                                    // Takes the presentation for this page id; presentations are
                                    // assumed to be SurveyPageViewModels, and the cast or lookup
                                    // throws otherwise and goes to the error alert.
                                    fragment.SetViewModel(surveyService
                                        .GetPresentations()
                                        .Cast<SurveyPageViewModel>()
                                        .Last(p => p.SurveyPageService.Page.Id == s));
                                }
                                
                                return Observable.Return(Unit.Default);
                            }
                            catch (Exception)
                            {
                                // On any failure the user sees the restore error alert and, after
                                // answering it, the survey is closed by navigating up.
                                return ViewModel.ErrorConfirmation
                                    .Handle(new Alert(
                                        title: AppResources.SurveyErrorPopupTitle,
                                        message: AppResources.SurveyRestoreErrorPopupMessage,
                                        buttonTitle: AppResources.SurveyErrorButtonText))
                                    .Do(_ => Navigation.FindNavController(View).NavigateUp())
                                    .Select(_ => Unit.Default);
                            }
                        })
                        .Subscribe()
                        .DisposeWith(_creationSubscriptions);
                }
            }
            else
            {
                // First creation: ids and context come from the navigation arguments rather than a
                // bundle.
                var surveyArgs = Arguments.GetSurveyArgs();
                
                ViewModel = new SurveyViewModel(
                    routeId: surveyArgs.RouteId,
                    companyId: surveyArgs.CompanyId,
                    surveyId: surveyArgs.SurveyId,
                    callerId: surveyArgs.CallerId,
                    context: surveyArgs.Context);
                
                _alertService.RegisterAlert(ViewModel.ErrorConfirmation, Context);
            }
        }
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var root = inflater.Inflate(
                Resource.Layout.fragment_survey, 
                container, 
                false);
            this.WireUpControls(root);
            
            _viewCreationSubscriptions = new CompositeDisposable();
            
            // The Pages subscription is set up only after initialization completes, so
            // ViewModel.SurveyService is expected to be in place by then.
            _creation
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(_ => this.WhenAnyObservable(x => x.ViewModel.SurveyService.Pages)
                    .OnItemAdded(pageViewModel => {
                        var surveyPageViewModel = pageViewModel as SurveyPageViewModel;
                        
                        // Skips the page when a fragment with the same page id already exists, or
                        // when any fragment is still waiting for its restored view model; in the
                        // second case the restore loop supplies the view model instead.
                        if (PageFragments
                                .Any(x => x.ViewModel == null ||
                                          x.ViewModel.SurveyPageService.Page.Id ==
                                          surveyPageViewModel.SurveyPageService.Page.Id)) return;

                        var surveyPageFragment = new SurveyPageFragment
                        {
                            ViewModel = surveyPageViewModel
                        };
                        // Each new page is stacked into surveyContainer, so the last child
                        // fragment is the visible page that back presses go to.
                        ChildFragmentManager
                            .BeginTransaction()
                            .Add(Courier.Droid.Resource.Id.surveyContainer, surveyPageFragment)
                            .Commit();
                    })
                    .OnItemRemoved(pageViewModel => {
                        // Removal events that arrive after the view is torn down are ignored, so
                        // the fragment manager is not touched after OnDestroyView.
                        if (_viewCreationSubscriptions.IsDisposed) return;
                        
                        // Matches by view model reference rather than page id, and assumes every
                        // child fragment is a SurveyPageFragment, since Cast throws otherwise.
                        var removePagesFragment =
                            ChildFragmentManager
                                .Fragments
                                .Cast<SurveyPageFragment>()
                                .Where(page => page.ViewModel == pageViewModel)
                                .ToList();
                        var transaction = ChildFragmentManager
                            .BeginTransaction();
                        foreach (var page in removePagesFragment)
                            transaction = transaction.Remove(page);
                        
                        // Allows state loss because a removal can arrive after state has been
                        // saved, where a plain Commit would throw.
                        transaction.CommitAllowingStateLoss();
                    })
                    .Subscribe()
                    .DisposeWith(_viewCreationSubscriptions))
                .Subscribe()
                .DisposeWith(_viewCreationSubscriptions);

            this.WhenActivated(disposables => {
                    
                    //Navigate to RouteItem details
                    ViewModel.Navigate
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(args =>
                        {
                            switch (args)
                            {
                                // Tested before the plain NavigateBack case, so matching values
                                // pop back to the route details screen, which stays on the stack,
                                // instead of going up one level.
                                case NavigateBack<RouteItemDetailsArgs> _:
                                {
                                    Navigation.FindNavController(View)
                                        .PopBackStack(Resource.Id.routeDetailsFragment, false);
                                    break;
                                }
                                case NavigateBack _:
                                {
                                    Navigation.FindNavController(View).NavigateUp();
                                    break;
                                }
                                case RouteItemDetailsArgs routeItemDetailsArgs:
                                {
                                    Navigation.FindNavController(View)
                                        .NavigateToRouteItemDetails(routeItemDetailsArgs);
                                    break;
                                }
                            }
                        })
                        .Subscribe()
                        .DisposeWith(disposables);
                })
                .DisposeWith(_viewCreationSubscriptions);

            return root;
        }

        /// <summary>
        /// Rebuilt from the fragment manager on every read, in the order the fragments were added;
        /// callers get a snapshot, not a live list.
        /// </summary>
        IReadOnlyList<SurveyPageFragment> PageFragments =>
            ChildFragmentManager.Fragments
                .Cast<SurveyPageFragment>()
                .ToList();
        
        public override void OnDestroyView()
        {
            _viewCreationSubscriptions?.Dispose();
            _viewCreationSubscriptions = null;

            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            _creationSubscriptions?.Dispose();
            _creationSubscriptions = null;
            base.OnDestroy();
        }

        /// <summary>
        /// Page ids are saved in service order; on restore they are paired one by one with the
        /// restored child fragments, so both orders are expected to match.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutString(RouteIdKey, ViewModel.RouteId);
            outState.PutString(CompanyIdKey, ViewModel.CompanyId);
            outState.PutString(SurveyIdKey, ViewModel.SurveyId);
            outState.PutString(CallerIdKey, ViewModel.CallerId);

            outState.PutStringArrayList(
                SurveyPagesKey, 
                ViewModel.SurveyService?.GetPageIds().ToList());
            
            outState.PutSurveyContext(ViewModel.Context);
            
            base.OnSaveInstanceState(outState);
        }
        public ILoggingService LoggingService { get; set; }
    }
}
