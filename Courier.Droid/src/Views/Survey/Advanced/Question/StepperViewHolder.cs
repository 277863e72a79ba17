/*
 * Shows a numeric stepper question with a title, an editable number, and subtract and add buttons
 * whose background level marks whether each step is available. Typed text is parsed, cut to its
 * part before the decimal separator and clamped to Min and Max, then written back to the view
 * model and the field. While activated, the holder keeps the buttons in step with Input, mirrors
 * Input into the field and binds both buttons to their commands.
 */
using System;
using System.Globalization;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Widget;
using Courier.ViewModels.Survey.Advanced.Question;
using ReactiveUI;
using ReactiveUI.AndroidX;

namespace Courier.Droid.Views.Survey.Advanced.Question
{
    public class StepperViewHolder : BaseViewHolder<StepperViewModel>
    {
        #region _Precision_

        /// <summary>
        /// A typed value that differs from Input by less than this is left as typed, so entries
        /// such as "3." or "3.5" stand while Input is 3.
        /// </summary>
        private const int InputComparisonPrecision = 1;
    

        #endregion
        
        #region _Levels_

        /// <summary>
        /// These are drawable levels for the step buttons' backgrounds and are applied by
        /// UpdateButtons.
        /// </summary>
        private const int LevelDisabled = 0;

        private const int LevelEnabled = 1;

        #endregion

        public StepperViewHolder(ViewGroup parent) : base(parent, Resource.Layout.Question_Stepper)
        {
            this.WireUpControls();
            
            // Switch drops the previous view model's text listener, so edits in a recycled holder
            // reach only the current one.
            _ = this.WhenAnyValue(x => x.ViewModel)
                .Where(viewModel => viewModel != null)
                .Select(viewModel =>
                {
                    TitleTextView.Text = viewModel.Title;
                    EditText.Text = viewModel.Input.ToString(CultureInfo.CurrentCulture);
                    
                    return EditText.Events().AfterTextChanged
                        .Do(args =>
                        {
                            // While this is held, Input changes raise no notification, so the
                            // Input subscriptions below stay quiet and the buttons are updated
                            // directly here.
                            using var _ = viewModel.SuppressChangeNotifications();

                            var input = args.Editable;
                            if (input is null)
                            {
                                return;
                            }
                            
                            var text = input.ToString();
                            bool result = double.TryParse(text, out double parsed);

                            // Check if input is empty or not a number
                            if (string.IsNullOrWhiteSpace(text) || !result)
                            {
                                viewModel.Input = viewModel.Min;
                                // Replacing the text raises AfterTextChanged again, and that
                                // nested call parses the value just written, finds it equal to
                                // Input and returns at the precision check.
                                input.Replace(0, input.Length(), viewModel.Input.ToString(CultureInfo.CurrentCulture));
                                
                                UpdateButtons(viewModel.Input, viewModel.Min, viewModel.Max);
                                return;
                            }
                            
                            // Check for partial text comparison
                            if (Math.Abs(parsed - viewModel.Input) < InputComparisonPrecision)
                            {
                                return;
                            }

                            // Only the text before the current culture's decimal separator is
                            // kept. For example, with Input 3 and Max 10, typing "15.7" yields 15,
                            // which is clamped to 10, and the field is rewritten as "10".
                            var strings = text.Split(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                            string decimalsString = strings[0];
                            // An empty or sign-only part before the separator keeps the default of 0.
                            double.TryParse(decimalsString, out double decimals);
                            
                            // Check for max
                            if (viewModel.Max is { } max && decimals > max)
                            {
                                decimals = max;
                            }
                            
                            // Check for min
                            else if (decimals < viewModel.Min)
                            {
                                decimals = viewModel.Min;
                            }

                            viewModel.Input = decimals;
                            input.Replace(0, input.Length(), viewModel.Input.ToString(CultureInfo.CurrentCulture));
                            
                            UpdateButtons(viewModel.Input, viewModel.Min, viewModel.Max);
                        });
                })
                .Switch()
                .Subscribe();
            
            
            this.WhenActivated(disposables =>
            {
                // This covers Input changes that do not come through the text handler.
                this.WhenAnyValue(x => x.ViewModel.Input)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(input => UpdateButtons(input, ViewModel.Min, ViewModel.Max))
                    .Subscribe()
                    .DisposeWith(disposables);
                
                // Writing Input into the field raises AfterTextChanged, which returns at the
                // precision check because the text parses back to Input.
                this.OneWayBind(ViewModel, 
                        x => x.Input, 
                        x => x.EditText.Text, 
                        input => input.ToString(CultureInfo.CurrentCulture))
                    .DisposeWith(disposables);

                this.BindCommand(ViewModel, 
                        x => x.SubtractCommand, 
                        x => x.SubtractButton)
                    .DisposeWith(disposables);
                this.BindCommand(ViewModel, 
                        x => x.AddCommand, 
                        x => x.AddButton)
                    .DisposeWith(disposables);
            });
        }

        private void UpdateButtons(double input, double min, double? max)
        {
            // Subtract
            SubtractButton.Background.SetLevel(input <= min ? LevelDisabled : LevelEnabled);
            
            // Add
            AddButton.Background.SetLevel(input >= max ? LevelDisabled : LevelEnabled);
        }

        private TextView TitleTextView { get; set; }
        

        private ImageButton SubtractButton { get; set; }

        private EditText EditText { get; set; }
        
        private ImageButton AddButton { get; set; }
    }
}
