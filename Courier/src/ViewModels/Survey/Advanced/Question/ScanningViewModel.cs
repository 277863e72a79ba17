/*
 * Runs a scanning page that takes tags from IScanService one at a time. Each tag is checked
 * against an optional Target list, and new Ids are recorded in Scanned and published on Result. A
 * success or warning flag is shown for one second after each tag. Once enough tags, counting those
 * passed in as already scanned, fill the Target count (or one when there is no target), the page
 * raises NavigateUp and navigates back. Counter shows progress as scanned versus target count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Courier.Resources;
using Courier.Services.Audio;
using Courier.Services.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using DynamicData;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using EvriNor.Mobile.Scan.Models;
using EvriNor.Mobile.Scan.Services.Interfaces;
using Splat;

namespace Courier.ViewModels.Survey.Advanced.Question
{
    public class ScanningViewModel : BaseViewModel,
        IPageViewModel,
        ILoggingViewModel,
        IExceptionHandlingViewModel
    {
        /// <summary>
        /// Fed only with tags whose Id was newly added to Scanned, so duplicates and off-target
        /// tags never reach Result.
        /// </summary>
        private readonly ISubject<PhysicalTag> _result = new Subject<PhysicalTag>();
        private readonly ISubject<Unit> _navigateUp = new Subject<Unit>();

        public ScanningViewModel(
            string callerId,
            IReadOnlyCollection<string>? target = null,
            IReadOnlyCollection<string>? scanned = null,
            IPageViewModelInitializer? pageViewModelInitializer = null,
            INavigationService? navigationService = null,
            IScanAudioService? scanAudioService = null)
        {
            Target = target;
            // Scanned is a new list, and the given ids are copied into it. Adding tags here does
            // not change the caller's collection.
            Scanned = new List<string>();

            if(scanned is not null)
                Scanned.AddRange(scanned);

            // Computed after Scanned is filled so the initial progress counts the pre-scanned ids.
            Counter = CreateCounter();

            navigationService ??= Locator.Current.GetService<INavigationService>();
            scanAudioService ??= Locator.Current.GetService<IScanAudioService>();

            CallerId = callerId;
            Result = _result.AsObservable();
            NavigateUp = _navigateUp.AsObservable();

            ToggleFlashCommand = ReactiveCommand.Create(() => { FlashEnabled = !FlashEnabled; });

            (pageViewModelInitializer ?? Locator.Current.GetService<IPageViewModelInitializer>())
                .InitAsync(this, RxApp.TaskpoolScheduler)
                .Subscribe();

            // The scan pipeline exists only while the page is active and is disposed with it.
            this.WhenActivated(disposables =>
            {
                var scanService = Locator.Current.GetService<IScanService>();
                // Each pass takes a single tag and then completes. Repeat below resubscribes only
                // after the one-second pause, so tags are handled strictly one per cycle.
                Observable
                    .Create<PhysicalTag>(observer => scanService
                        .ScannedTags
                        .Take(1)
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(tag =>
                        {
                            // With no Target, every tag is accepted.
                            if (Target?.Contains(tag.Id) ?? true)
                            {
                                if (!Scanned.Contains(tag.Id))
                                {
                                    Scanned.Add(tag.Id);
                                    _result.OnNext(tag);
                                    Counter = CreateCounter();
                                    observer.OnNext(tag);
                                }
                                else
                                {
                                    // A repeated Id still runs through the pause and flag reset,
                                    // but null is filtered out later so it is not counted again.
                                    observer.OnNext(null);
                                }

                                // The success flag is set for repeated Ids as well as new ones.
                                SuccessShown = true;
                            }
                            else
                            {
                                WarningShown = true;
                                observer.OnNext(null);
                            }

                            // Played for every handled tag, whether it was accepted or not.
                            scanAudioService.PlaySuccess();
                            observer.OnCompleted();
                        })
                        .Subscribe())
                    .ObserveOn(RxApp.TaskpoolScheduler)
                    .SelectMany(result => Observable
                        .Timer(TimeSpan.FromSeconds(1))
                        .Select(_ => result))
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(_ =>
                    {
                        // Both flags are cleared one second after the tag so the indicator resets
                        // before the next pass.
                        SuccessShown = false;
                        WarningShown = false;
                    })
                    .Repeat()
                    .Where(result => result != null)
                    .StartWith(Scanned.Select(s => new PhysicalTag(s, default(PhysicalTagType))))
                    .Buffer(Target?.Count ?? 1)
                    .Take(1)
                    .SelectMany(_ =>
                    {
                        // NavigateUp is raised before the back navigation starts, and only once
                        // because of the Take(1) above.
                        _navigateUp.OnNext(Unit.Default);
                        return navigationService.NavigateBack();
                    })
                    .Subscribe()
                    .DisposeWith(disposables);
            });
        }

        public string CallerId { get; }

        public IList<string> Scanned { get; }

        public IReadOnlyCollection<string>? Target { get; }

        public IObservable<PhysicalTag> Result { get; }

        [Reactive]
        public string Counter { get; private set; }

        [Reactive]
        public bool FlashEnabled { get; private set; }

        [Reactive]
        public bool SuccessShown { get; private set; }

        [Reactive]
        public bool WarningShown { get; private set; }

        public ReactiveCommand<Unit, Unit> ToggleFlashCommand { get; }

        public IObservable<Unit> NavigateUp { get; }

        /// <summary>
        /// Null when there is no Target. Otherwise the format receives the current Scanned.Count
        /// and Target.Count.
        /// </summary>
        private string CreateCounter() => Target is null
            ? null
            : string.Format(AppResources.ScanProgressFormat, Scanned.Count, Target.Count);

        public ILoggingService LoggingService { get; set; }

        public IExceptionService ExceptionService { get; set; }
    }
}
