/*
 * A fragment that shows one survey page: a header title, a RecyclerView of component
 * presentations, and back and confirm buttons. OnCreate keeps the saved bundle, and SetViewModel
 * restores the components' state from it before assigning the view model. Once the page view
 * initializer finishes, OnCreateView binds the title, adapter and button commands. OnViewCreated
 * listens for scan and camera results on the current back stack entry, and OnChanged writes them
 * into matching components. Subscriptions made with the view are gathered in one
 * CompositeDisposable, which OnDestroyView disposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using AndroidX.RecyclerView.Widget;
using Courier.Droid.Services.Interfaces;
using Courier.Droid.Views.Survey.Advanced.Question;
using Courier.ViewModels.Survey;
using Courier.ViewModels.Survey.Advanced.Question;
using ReactiveUI;
using ReactiveUI.AndroidX;
using EvriNor.Mobile.Core.Initializers.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.Views.Interfaces;
using Splat;
using Survey;
using Survey.Models.Advanced.Question.MultipleBarcode;
using Survey.Presentation.Interfaces;
using Android.Content;
using System.Reactive.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using Java.Lang;
using Courier.ViewModels.Survey.Basic;
using View = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;
using Survey.Models.Basic;
using Survey.Models.Basic.Question;
using Android.Widget;
using Courier.ViewModels.Survey.Basic.Question;
using Courier.Resources;

namespace Courier.Droid.Views.Survey.Basic
{
    public class SurveyPageFragment : ReactiveFragment<SurveyPageViewModel>, IPageView<SurveyPageViewModel>, View.IOnApplyWindowInsetsListener, IObserver
    {
        /// <summary>
        /// Limits how deeply FillInInputs follows nested list components. Deeper levels are not
        /// filled.
        /// </summary>
        private const byte MaxRecursion = 100;

        /// <summary>
        /// Both services are resolved from the Splat locator when the fragment is constructed.
        /// </summary>
        private readonly ISurveyCacheService _surveyCacheService = Locator.Current.GetService<ISurveyCacheService>();
        private readonly IPageViewInitializer _initializer = Locator.Current.GetService<IPageViewInitializer>();

        private float _recyclerBottomPadding;
        private int _componentSpacing;
        /// <summary>
        /// Callback handed to the cache service for each restored component. By default it does
        /// nothing.
        /// </summary>
        private Action<IComponentPresentation> _onComponentRestored = _ => { };
        private InputMethodManager _inputMethodManager;
        private CompositeDisposable _viewCreationSubscription;
        /// <summary>
        /// Kept from OnCreate because the state is only restored later, when SetViewModel supplies
        /// the components.
        /// </summary>
        private Bundle _savedInstanceState;
        /// <summary>
        /// Depth of the current FillInInputs nesting, compared against MaxRecursion.
        /// </summary>
        private byte _recursionCounter;

        private TextView HeaderTitle { get; set; }
        private ConstraintLayout HeaderContainer { get; set; }
        private ImageButton HeaderBackButton { get; set; }
        private FrameLayout SurveyPageRoot { get; set; }
        private RecyclerView SurveyRecyclerView { get; set; }
        private Button SurveyConfirmationButton { get; set; }

        public ILoggingService LoggingService { get; set; }

        public override void OnCreate(Bundle savedInstanceState) 
        {
            base.OnCreate(savedInstanceState);
            _savedInstanceState = savedInstanceState;
        }

        public void SetViewModel(SurveyPageViewModel viewModel)
        {
            // Restoring before the assignment means the bindings fired by setting ViewModel build
            // the adapter from components that already hold their saved values.
            if (_savedInstanceState != null)
            {
                _surveyCacheService.RestoreComponentsState(_savedInstanceState, viewModel.SurveyPageService.Components, _onComponentRestored);
            }

            ViewModel = viewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_survey, container, false);
            // Fills the private view properties from the inflated layout by matching their names.
            this.WireUpControls(view);

            // Fixed bottom padding of the list. It is also taken off the height when the centering
            // padding is worked out.
            _recyclerBottomPadding = Resources.GetDimension(Resource.Dimension.spacing_16x);
            SurveyPageRoot.SetOnApplyWindowInsetsListener(this);

            SurveyConfirmationButton.Text = AppResources.SurveyPageConfirmationButtonTitle;

            SurveyRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            // Gap between components. The divider decoration and the centering calculation both
            // use it.
            _componentSpacing = (int)Context.Resources.GetDimension(Resource.Dimension.spacing_8x);
            SurveyRecyclerView.AddItemDecoration(new DividerItemDecoration(_componentSpacing));

            _viewCreationSubscription = new CompositeDisposable();

            // Each layout change of the list recomputes its paddings from the new height.
            SurveyRecyclerView.Events()
                .LayoutChange
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(args =>
                {
                    UpdateRecyclerPaddings(args.Bottom - args.Top);
                })
                .Subscribe()
                .DisposeWith(_viewCreationSubscription);

            // When the root gains focus, the soft keyboard is hidden.
            SurveyPageRoot.Events()
                .FocusChange
                .Where(eventArgs =>
                {
                    return eventArgs.HasFocus;
                })
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(_ =>
                {
                    Utils.HideKeyboard(SurveyPageRoot);
                })
                .Subscribe();

            // The view model bindings and button commands are set up only after the initializer
            // completes, and then on the main thread.
            _initializer.InitAsync(this, RxApp.TaskpoolScheduler)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(_ =>
                {
                    this.WhenAnyValue(x => x.ViewModel)
                        .Where(viewModel => viewModel != null)
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(viewModel =>
                        {
                            HeaderTitle.Text = viewModel.Title;
                            // A new adapter is built for each non-null view model, from an array
                            // snapshot of its components.
                            SurveyRecyclerView.SetAdapter(new SurveyPageAdapter(viewModel.SurveyPageService.Components.ToArray()));
                        })
                        .Subscribe()
                        .DisposeWith(_viewCreationSubscription);

                    HeaderBackButton.Events()
                        .Click
                        .Select(__ => Unit.Default)
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(__ =>
                        {
                            // The keyboard is hidden before BackCommand is invoked for the click.
                            HideKeyboard();
                        })
                        .InvokeCommand(this, x => x.ViewModel.BackCommand)
                        .DisposeWith(_viewCreationSubscription);

                    SurveyConfirmationButton.Events()
                        .Click
                        .Select(__ => Unit.Default)
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(__ =>
                        {
                            // The keyboard is hidden before ConfirmCommand is invoked for the
                            // click.
                            HideKeyboard();
                        })
                        .InvokeCommand(this, x => x.ViewModel.ConfirmCommand)
                        .DisposeWith(_viewCreationSubscription);
                })
                .Subscribe()
                .DisposeWith(_viewCreationSubscription);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Both results are read from the same back stack entry's SavedStateHandle. The
            // fragment is the observer for both keys, so either result arrives in OnChanged.
            var navController = Navigation.FindNavController(View);

            var scanBackStack = navController.CurrentBackStackEntry.SavedStateHandle;
            scanBackStack.GetLiveData(ScanningFragment.ScanResultKey).Observe(ViewLifecycleOwner, this);

            var cameraBackStack = navController.CurrentBackStackEntry.SavedStateHandle;
            cameraBackStack.GetLiveData(CameraFragment.CameraResultKey).Observe(ViewLifecycleOwner, this);
        }

        /// <summary>
        /// Called for both result keys; the bundle's keys are component ids, so one bundle can fill
        /// several components. Every page of the survey gets each result, and the page that fills
        /// it in clears it, so a recreated view does not fill it in again.
        /// </summary>
        public void OnChanged(Java.Lang.Object p0)
        {
            var bundle = (Bundle)p0;
            // A result that fills no component on this page is left in the handle.
            if (bundle == null || !FillInInputs(bundle, ViewModel.SurveyPageService.Components))
            {
                return;
            }

            var savedStateHandle = Navigation.FindNavController(View).CurrentBackStackEntry.SavedStateHandle;
            foreach (var key in new[] { ScanningFragment.ScanResultKey, CameraFragment.CameraResultKey })
            {
                // A key is cleared only if it still holds this same bundle, so a newer result
                // stored under the other key is kept.
                if (p0.Equals(savedStateHandle.Get(key)))
                {
                    savedStateHandle.Set(key, null);
                }
            }
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Disposes every subscription made in OnCreateView. Setting the field to null makes a
            // second call do nothing.
            _viewCreationSubscription?.Dispose();
            _viewCreationSubscription = null;
        }

        public void OnBackPressed()
        {
            // A back press before a view model is set does nothing.
            ViewModel?.BackCommand.Execute();
        }

        public WindowInsets OnApplyWindowInsets(View v, WindowInsets insets)
        {
            var (statusBarHeight, bottomNavigationHeight) = Utils.GetSystemInsets(insets);

            Utils.SetBottomPadding(SurveyPageRoot, bottomNavigationHeight);
            Utils.SetTopPadding(HeaderContainer, statusBarHeight);

            // On API 30 and above, WindowInsets.Consumed is returned; older versions use
            // ConsumeSystemWindowInsets. In both cases the insets are not passed on to child
            // views.
            if ((int)Build.VERSION.SdkInt >= 30)
            {
                return WindowInsets.Consumed;
            }

            return insets?.ConsumeSystemWindowInsets();
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // State is saved only once a view model is set.
            var components = ViewModel?.SurveyPageService.Components;
            if (components != null)
            {
                _surveyCacheService.SaveComponentsState(outState, components);
            }
            
            base.OnSaveInstanceState(outState);
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);

            _inputMethodManager = context.GetSystemService(Context.InputMethodService) as InputMethodManager;
        }

        private bool FillInInputs(Bundle bundle, IReadOnlyCollection<IComponentPresentation> components)
        {
            // Each nested ListViewModel adds one level. For example, a list inside a list is
            // filled at depth 3 counting the page call.
            _recursionCounter++;
            if (_recursionCounter > MaxRecursion)
            {
                return false;
            }

            try
            {
                var filled = false;
                foreach (var component in components)
                {
                    // A single barcode takes only the first string of the list. A missing list
                    // sets Input to null.
                    if (component is BarcodeViewModel barcodeViewModel && bundle.ContainsKey(barcodeViewModel.Id))
                    {
                        barcodeViewModel.Input = bundle
                                                 .GetStringArrayList(barcodeViewModel.Id)
                                                 ?.FirstOrDefault();
                        filled = true;
                    }
                    else if (component is MultipleBarcodeViewModel multipleBarcodeViewModel && bundle.ContainsKey(multipleBarcodeViewModel.Id))
                    {
                        // Each scanned string becomes an option of type Added. A missing list
                        // gives an empty input.
                        multipleBarcodeViewModel.SetInput(bundle
                                                          .GetStringArrayList(multipleBarcodeViewModel.Id)
                                                          ?.Select(barcode => new MultipleBarcodeOption(barcode, MultipleBarcodeOptionType.Added))
                                                          ?? new List<MultipleBarcodeOption>());
                        filled = true;
                    }
                    else if (component is PhotoViewModel photoViewModel && bundle.ContainsKey(photoViewModel.Id))
                    {
                        // When no bytes are stored, the photo input is left as it was but still
                        // counts as filled.
                        var imageBytes = bundle.GetByteArray(photoViewModel.Id);
                        if (imageBytes != null)
                        {
                            photoViewModel.Input = new[]
                            {
                                new FileResult("photo.jpeg", imageBytes)
                            };
                        }

                        filled = true;
                    }
                    else if (component is ListViewModel listViewModel)
                    {
                        // The |= keeps any fill found in a nested list, and the loop goes on over
                        // the remaining components.
                        filled |= FillInInputs(bundle, listViewModel.Components);
                    }
                }

                return filled;
            }
            finally
            {
                _recursionCounter--;
            }
        }

        private void UpdateRecyclerPaddings(int height) 
        {
            // For example, a height of 1000 with a bottom padding of 128 and three 200-pixel
            // children with 32 spacing gives a top padding of (872 − 664) / 2 = 104.
            var centeringPadding = GetRecyclerCenteringPadding(height);

            var topPadding = (int)centeringPadding;
            var bottomPadding = (int)_recyclerBottomPadding;

            // Skips SetPadding when nothing would change, so no further layout is requested.
            if (SurveyRecyclerView.PaddingTop == topPadding && SurveyRecyclerView.PaddingBottom == bottomPadding) {
                return;
            }

            SurveyRecyclerView.SetPadding(SurveyRecyclerView.PaddingLeft, topPadding, SurveyRecyclerView.PaddingRight, bottomPadding);
        }

        private float GetRecyclerCenteringPadding(int height) 
        {
            // Space left for the content once the fixed bottom padding is taken off.
            var viewWithPaddingsHeight = height - _recyclerBottomPadding;

            var contentHeight = 0;
            // Counts only the child views the list currently holds, not every item in the adapter.
            var childCount = SurveyRecyclerView.ChildCount;
            for (var i = 0; i < childCount; i++)
            {
                contentHeight += SurveyRecyclerView.GetChildAt(i)?.Height ?? 0;
            }
            // n children have n − 1 gaps between them.
            contentHeight += (childCount - 1) * _componentSpacing; // spacing between items

            if (contentHeight < viewWithPaddingsHeight)
            {
                // center content
                return (viewWithPaddingsHeight - contentHeight) / 2;
            }

            // Content that fills the space or more gets no top padding, so it starts at the top
            // and scrolls.
            return 0;
        }

        private void HideKeyboard()
        {
            // Does nothing before OnAttach has obtained the input method manager.
            _inputMethodManager?.HideSoftInputFromWindow(SurveyPageRoot?.WindowToken, 0);
        }
    }
}
