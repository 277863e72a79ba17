/*
 * Presents an integer question as a numeric field whose every edit is checked by the nested input
 * filter, built from the current question's bounds. Creating the view focuses the field and forces
 * the soft keyboard open, and stopping the fragment hides it again.
 */
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Evrinor.Core.ViewModels;

namespace Evrinor.Ui.Droid.Cloud.Fragments
{
    [MvxFragmentPresentation(typeof(ReporterViewModel), FragmentContentId = Resource.Id.reporter_content_frame, AddToBackStack = true)]
    [Register("evrinor.ui.droid.cloud.fragments.ReporterNumericFragment")]
    public class ReporterNumericFragment : BaseFragment<IntegerQuestionViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_reporter_numeric_question;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            var edittextMain = view.FindViewById<EditText>(Resource.Id.reporter_numeric_input);
            // The filter checks each edit against the question's range, so the field can never
            // hold a non-numeric value or one above the range; a value below it is refused when
            // the answer is validated.
            edittextMain.SetFilters(new IInputFilter[] { new NumericQuestionInputFilter(ViewModel.CurrentQuestion.MinValue, ViewModel.CurrentQuestion.MaxValue) });
            edittextMain.RequestFocus();
            edittextMain.ShowSoftInputOnFocus = true;
            // A caret left at position 0 is moved to the end, so further digits are appended
            // rather than put in front.
            edittextMain.AfterTextChanged += (sender, e) => {
                if (edittextMain.SelectionStart == 0 && edittextMain.SelectionEnd == 0)
                {
                    edittextMain.SetSelection(edittextMain.Text.Length);
                }
            };

            (this.Activity.GetSystemService(Android.Content.Context.InputMethodService) as InputMethodManager).ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
            return view;
        }

        public override void OnStop()
        {
            HideKeyboard();
            base.OnStop();
        }

        public void HideKeyboard()
        {
            InputMethodManager imm = this.Activity.GetSystemService(Android.Content.Context.InputMethodService) as InputMethodManager;
            // Closing the keyboard needs the window token of whichever view has focus; with no
            // view focused, nothing is hidden.
            View view = this.Activity.CurrentFocus;
            if (view != null)
            {
                imm.HideSoftInputFromWindow(view.WindowToken, 0);
            }
        }

        /// <summary>
        /// Edits are accepted only when the resulting text parses as an int inside the range, or
        /// between 0 and the lower bound, as a number being typed towards the range is.
        /// </summary>
        public class NumericQuestionInputFilter : Java.Lang.Object, IInputFilter
        {
            private int _min;
            private int _max;

            public NumericQuestionInputFilter(int? min, int? max)
            {
                // A missing bound becomes the int extreme, so that side of the range has no limit.
                _min = min ?? int.MinValue;
                _max = max ?? int.MaxValue;
            }

            public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
            {
                try
                {
                    // Builds the text the edit would produce: the replaced span dest[dstart..dend]
                    // is cut out and source[start..end] is inserted in its place. Text that is
                    // empty or not an int makes int.Parse throw, and the edit falls through to
                    // rejection.
                    int input = int.Parse(dest.ToString().Remove(dstart, dend - dstart).Insert(dstart, source.ToString().Substring(start, end - start)));
                    // Example with min 10 and max 50: typing 5 gives 5, which is outside 10..50
                    // but inside 0..10, so it is accepted. A following 5 gives 55, which is
                    // outside both ranges, so it is refused.
                    if (IsInRange(_min, _max, input) || IsInRange(0, System.Math.Min(_min, _max), input))
                        return null;
                }
                catch (System.Exception)
                {
                }
                // Returning an empty string drops the inserted characters, while the null above
                // keeps the edit as typed.
                return new Java.Lang.String(System.String.Empty);
            }

            private static bool IsInRange(int min, int max, int input)
            {
                // Bounds may come in either order and both ends are inclusive, so IsInRange(0, -5,
                // -3) is true.
                if (max > min)
                    return (input >= min) && (input <= max);
                else
                    return (input >= max) && (input <= min);
            }
        }
    }
}
