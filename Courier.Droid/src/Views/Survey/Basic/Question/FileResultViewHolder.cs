/*
 * Shows one attached file as a row. The bound FileResultViewModel's file name goes into a text
 * view, and the remove button runs its FileRemoveCommand.
 */
using System.Linq;
using System.Reactive.Disposables;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Courier.ViewModels.Survey.Basic.Question;
using ReactiveUI;
using Courier.Droid.Extensions;
using Android.Widget;
using System.Reactive.Linq;

namespace Courier.Droid.Views.Survey.Basic.Question
{
    public class FileResultViewHolder : BaseViewHolder<FileResultViewModel>
    {
        public FileResultViewHolder(ViewGroup parent) : base(parent, Resource.Layout.survey_cell_file_result)
        {
            this.WireUpControls();
            
            // Follows changes to ViewModel, so a recycled row shows the name of whichever entry
            // the adapter binds next.
            this.WhenAnyValue(x => x.ViewModel)
                .Where(viewModel => viewModel != null)
                .Select(viewModel => viewModel.Filename)
                .BindTo(this, x => x.SurveyFileNameText.Text);

            // The command binding lasts only while the view is activated and is disposed with it.
            this.WhenActivated(disposables =>
            {
                this.BindCommand(ViewModel, x => x.FileRemoveCommand, x => x.SurveyFileRemoveButton)
                    .DisposeWith(disposables);
            });
        }

        #region Generated Properties

        private TextView SurveyFileNameText { get; set; }

        private ImageButton SurveyFileRemoveButton { get; set; }

        #endregion
    }
}
