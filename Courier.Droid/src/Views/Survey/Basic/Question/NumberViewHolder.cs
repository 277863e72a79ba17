/*
 * Edits a numeric survey answer in a text field, keeping the text and the view model's nullable
 * InputBinding in step. Each non-null view model set on the holder gets a deferred stream that
 * first writes its placeholder and current value into the field and then listens to text changes.
 * Switch drops the previous view model's listener, so a recycled holder does not write into an old
 * model. Blank text stores null, unparsable text is put back to the last stored value, and text
 * with more decimal digits than Precision is cut back before storing.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.Runtime;
using Android.Text;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.ConstraintLayout.Widget;
using ReactiveUI;
using ReactiveUI.AndroidX;
using Courier.ViewModels.Survey.Basic.Question;
using ReactiveUI.Fody.Helpers;

namespace Courier.Droid.Views.Survey.Basic.Question
{
    public class NumberViewHolder : BaseViewHolder<NumberViewModel>
    {
        public NumberViewHolder(ViewGroup parent) : base(parent, Resource.Layout.survey_basic_question_number_view)
        {
            this.WireUpControls();

            this.WhenAnyValue(x => x.ViewModel)
                .Where(viewModel => viewModel != null)
                .Select(viewModel => Observable
                    .Defer(() =>
                    {
                        // Runs inside Defer, at the moment Switch subscribes to this view model
                        // and before the text listener below is attached, so the text written here
                        // is not fed back through the handler.
                        SurveyNumberEditText.Hint = viewModel.Placeholder;
                        SurveyNumberEditText.Text = viewModel.InputBinding?.ToString();

                        return Observable
                            .FromEventPattern<AfterTextChangedEventArgs>(SurveyNumberEditText, nameof(SurveyNumberEditText.AfterTextChanged), RxApp.MainThreadScheduler)
                            .Do(pattern =>
                            {
                                IEditable editable = pattern.EventArgs.Editable;

                                if (editable == null)
                                {
                                    viewModel.InputBinding = null;
                                    return;
                                }

                                string input = editable.ToString();

                                // Whitespace-only text is cleared, so spaces never stay in the
                                // field, and the answer becomes null.
                                if (string.IsNullOrWhiteSpace(input))
                                {
                                    editable.Clear();
                                    viewModel.InputBinding = null;
                                    return;
                                }

                                // Parses with the current culture, matching the separator used for
                                // the split below.
                                bool success = double.TryParse(
                                    input, out double value
                                );

                                if (success == false)
                                {
                                    // Unparsable text such as "1.2.3" is replaced by the last
                                    // stored value, or emptied if there is none; the stored value
                                    // is left unchanged.
                                    editable.Replace(
                                        0, editable.Length(), viewModel.InputBinding?.ToString() ?? string.Empty
                                    );
                                    return ;
                                }

                                // With "." as separator, "3.14159" splits into "3" and "14159";
                                // text without a separator gives one chunk.
                                string[] chunks = input.Split(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

                                // A null Precision makes the lifted comparison false, so any
                                // decimal part is too long. Example: "3.14159" with Precision 2
                                // gives digits 1 + 1 + 2 = 4 and is cut to "3.14"; with Precision
                                // null, "3.5" gives digits 1 and is cut to "3".
                                if ((chunks.Length == 1 || chunks[1].Length <= viewModel.Precision) == false)
                                {
                                    int digits = chunks[0].Length + 1 + (viewModel.Precision ?? -1);
                                    editable.Replace(digits, editable.Length(), string.Empty);
                                    // This Replace fires AfterTextChanged again inside this
                                    // handler; the shortened text then passes the check and is
                                    // stored, and this line stores the same number again. A cut
                                    // that leaves no number, ".5" cut to ".", was cleared there,
                                    // and null is stored again.
                                    viewModel.InputBinding = double.TryParse(editable.ToString(), out double shortened) ? shortened : null;
                                    return;
                                }

                                // The text parsed and fits the precision, so its parsed value is
                                // stored as is.
                                viewModel.InputBinding = value;
                            });
                    })
                )
                .Switch()
                .Subscribe();
        }

        /// <summary>
        /// Filled by WireUpControls from the layout view of the same name.
        /// </summary>
        AppCompatEditText SurveyNumberEditText { get; set; }
    }
}
