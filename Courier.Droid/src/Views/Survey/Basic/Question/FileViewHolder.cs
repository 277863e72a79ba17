/*
 * Renders a file question: an add button opens the system file picker, and a list shows the files
 * already in ViewModel.Input. Picked files are turned into FileResult values and appended to
 * Input. Each listed row carries a callback that removes its own entry. Both paths replace Input
 * with a new list under _mutex. The activation subscription turns each new Input into fresh
 * FileResultViewModel rows for the adapter.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using Courier.Droid.Extensions;
using Courier.Resources;
using Courier.ViewModels.Survey.Basic.Question;
using ReactiveUI;
using Xamarin.Essentials;

namespace Courier.Droid.Views.Survey.Basic.Question
{
    public class FileViewHolder : BaseViewHolder<FileViewModel>
    {
        private readonly object _mutex = new object();

        public FileViewHolder(ViewGroup parent) : base(parent, Resource.Layout.survey_cell_file)
        {
            this.WireUpControls();
            
            var fileResultsAdapter = new FileResultViewAdapter();
            SurveyFileRecycler.SetLayoutManager(new LinearLayoutManager(parent.Context));
            SurveyFileRecycler.SetAdapter(fileResultsAdapter);

            SurveyFileAddButton.Text = AppResources.SurveyFileCellAddButtonTitle;

            SurveyFileAddButton.Events().Click
                .Select(_ => ViewModel)
                .SelectMany(clickedViewModel => IgnoreErrors(FilePicker.PickMultipleAsync().ToObservable()
                    .Where(files => files != null)
                    .SelectMany(files => files.Select(file => file.ToBytes().Select(bytes => new global::Survey.Models.Basic.Question.FileResult(file.FileName, bytes))).ForkJoin()))
                    .Select(results => (clickedViewModel, results)))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(pick =>
                {
                    var viewModel = pick.clickedViewModel;
                    var results = pick.results;
                    if (viewModel is null)
                    {
                        return;
                    }

                    // Assigning a new list instead of changing the old one is what makes
                    // WhenAnyValue emit and the rows rebuild.
                    lock (_mutex)
                    {
                        // Redundacy by locking both read and write
                        viewModel.Input = viewModel.Input.Concat(results).ToList();
                    }
                });

            this.WhenActivated(disposables =>
            {
                this.WhenAnyValue(x => x.ViewModel.Input)
                    .Where(input => input != null)
                    .Select(input => input.Select(result => new FileResultViewModel(result.FileName, sender =>
                    {
                        // The callback reads ViewModel at tap time, so it edits whichever view
                        // model the holder has then.
                        var viewModel = ViewModel;
                        if (viewModel is null)
                        {
                            return;
                        }

                        lock (_mutex)
                        {
                            // Redundacy by locking both read and write
                            viewModel.Input = viewModel.Input.Except(new[] { result }).ToList();
                        }
                    })).ToList())
                    .Do(results => fileResultsAdapter.SetFileResults(results))
                    .Subscribe()
                    .DisposeWith(disposables);
            });
        }

        /// <summary>
        /// Replaces any failure with an empty sequence, so a failed pick or read adds nothing and
        /// the outer click subscription keeps running.
        /// </summary>
        private static IObservable<T> IgnoreErrors<T>(IObservable<T> source)
        {
            return source.Catch<T, Exception>(_ => Observable.Empty<T>());
        }

        #region Generated Properties

        private Button SurveyFileAddButton { get; set; }

        private RecyclerView SurveyFileRecycler { get; set; }

        #endregion
    }
}
