/*
 * Edits a free-text survey answer. Whenever a non-null view model is set, its hint and an optional
 * maximum-length filter are applied to the field. While the holder is active, the field's text is
 * bound two-way to Input, and the counter shows LengthIndication and is hidden when that is blank.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.ConstraintLayout.Widget;
using ReactiveUI;
using ReactiveUI.AndroidX;
using Courier.ViewModels.Survey.Basic.Question;
using ReactiveUI.Fody.Helpers;

namespace Courier.Droid.Views.Survey.Basic.Question
{
    public class TextViewHolder : BaseViewHolder<TextViewModel>
    {
        public TextViewHolder(ViewGroup parent) : base(parent, Resource.Layout.survey_basic_question_text_view)
        {
            this.WireUpControls();

            // Not tied to WhenActivated, so the hint and filter follow each new view model even
            // outside activation.
            this.WhenAnyValue(x => x.ViewModel)
                .Where(viewModel => viewModel != null)
                .Do(viewModel =>
                {
                    SurveyTextEditText.Hint = viewModel.Placeholder;
                    // Without MaxLength an empty filter array is set, which removes a limit left
                    // by a previously bound view model; with MaxLength 50, typing stops at 50
                    // characters.
                    SurveyTextEditText.SetFilters(viewModel.MaxLength.HasValue
                        ? new IInputFilter[] { new InputFilterLengthFilter(viewModel.MaxLength.Value) } : new IInputFilter[] { }
                    );
                })
                .Subscribe();

            this.WhenActivated(disposables =>
            {
                /* Bind the input to the EditText */
                this
                    .Bind(ViewModel, x => x.Input, x => x.SurveyTextEditText.Text)
                    .DisposeWith(disposables);

                /* Bind the counter to the view */
                this
                    .WhenAnyValue(x => x.ViewModel.LengthIndication)
                    .Do(counter =>
                    {
                        // Gone rather than Invisible, so a null, empty or whitespace counter takes
                        // no space in the row.
                        SurveyTextCounter.Visibility = string.IsNullOrWhiteSpace(counter) ? ViewStates.Gone : ViewStates.Visible;
                        SurveyTextCounter.Text = counter;
                    })
                    .Subscribe()
                    .DisposeWith(disposables);
            });
        }

        /// <summary>
        /// Both controls are filled by WireUpControls, matched by name to the layout's views.
        /// </summary>
        AppCompatEditText SurveyTextEditText { get; set;  }
        TextView SurveyTextCounter { get; set;  }
    }
}
