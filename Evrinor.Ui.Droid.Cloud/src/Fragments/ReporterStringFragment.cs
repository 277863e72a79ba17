/*
 * A fragment for a string-answer question that opens with the text box focused and the soft
 * keyboard forced open, and that lets the user fill the answer by scanning a barcode instead.
 * OnCreateView binds NextQuestionCommand to the view model's NextQuestion before inflating the
 * layout. ScanSingleBarcode first makes sure camera permission is granted. It then runs the
 * scanner with a custom overlay and a torch button, limiting the barcode formats by the current
 * question's settings. After a scan it plays a tone, and on success it writes the text and hands
 * over to ExecuteNextQuestion, which waits for the fragment to be resumed before advancing.
 */
using System.Threading.Tasks;
using Evrinor.Ui.Droid.Cloud.Layouts;
using Evrinor.Ui.Droid.Cloud.Views;
using ZXing.Mobile;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Evrinor.Core.ViewModels;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Evrinor.Core.Models.ReporterExtensions;
using ZXing;
using System.Collections.Generic;
using Android.Views.InputMethods;

namespace Evrinor.Ui.Droid.Cloud.Fragments
{
    [MvxFragmentPresentation(typeof(ReporterViewModel), AddToBackStack = true,
       FragmentContentId = Resource.Id.navigation_frame)]
    [Register("evrinor.ui.droid.cloud.fragments.ReporterStringFragment")]
    public class ReporterStringFragment : BaseFragment<StringQuestionViewModel>
    {
        /// <summary>
        /// Filled by the binding set in OnCreateView and stays null until then, which is why
        /// ExecuteNextQuestion checks it before executing.
        /// </summary>
        public System.Windows.Input.ICommand NextQuestionCommand { get; set; }

        protected override int FragmentId => Resource.Layout.FragmentReporterStringLayout;

        EditText editText;
        View zxingOverlay;
        Button flashButton;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The binding is applied before BindingInflate, so the command is already wired when
            // the view appears.
            var set = this.CreateBindingSet<ReporterStringFragment, StringQuestionViewModel>();
            set.Bind(this).For(v => v.NextQuestionCommand).To(vm => vm.NextQuestion);
            set.Apply();

            var view = this.BindingInflate(FragmentId, null);
            editText = view.FindViewById<EditText>(Resource.Id.stringedittext);

            // Focus plus a forced keyboard lets the user type at once; HideKeyboard closes it
            // again before scanning and in OnStop.
            editText.RequestFocus();
            editText.ShowSoftInputOnFocus = true;
            ((InputMethodManager)this.Activity.GetSystemService(Context.InputMethodService))
     .ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
            var scannerButton = view.FindViewById<Button>(Resource.Id.stringscannerbutton);
            // The handler is an async lambda, so nearly all failures must be caught inside
            // ScanSingleBarcode itself.
            scannerButton.Click += async (sender, e) => { await this.ScanSingleBarcode(); };


            
            return view;

        }


        /// <summary>
        /// Lees een barcode in en toont de resultaten
        /// </summary>
        /// <returns>The single barcode.</returns>
        public async Task ScanSingleBarcode()
        {
            // If permission is refused, the request returns nothing, or any exception occurs, the
            // method returns without opening the scanner.
            try
            {
                var statusCamera = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                if (statusCamera != PermissionStatus.Granted)
                {

                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);

                    if (results == null || results.Count == 0 || results[Permission.Camera] != PermissionStatus.Granted)
                    {
                        return;
                    }
                }
            }catch(System.Exception)
            {
                return;
            }

            try
            {
                // The keyboard is closed before the camera opens so it does not stay over the
                // scanner view.
                HideKeyboard();
                var scanner = new MobileBarcodeScanner
                {
                TopText = "Richt de camera op de barcode\nop ongeveer 15 cm afstand.",

                 BottomText = "Wacht op de automatische herkenning van de barcode!"
                 };

                // With a custom overlay the scanner does not draw TopText and BottomText itself,
                // so both are copied into the overlay's text views below.
                scanner.UseCustomOverlay = true;
                zxingOverlay = LayoutInflater.FromContext(this.Context).Inflate(Resource.Layout.ZxingScannerOverlay,null);
                flashButton = zxingOverlay.FindViewById<Button>(Resource.Id.button3);
                flashButton.Text = this.FlashText(scanner.IsTorchOn);
                // The handler captures this scanner and rereads IsTorchOn after every toggle, so
                // the label always matches the current torch state.
                flashButton.Click += (object sender, System.EventArgs e) =>
                {
                    scanner.ToggleTorch();
                    flashButton.Text = this.FlashText(scanner.IsTorchOn);
                };
                zxingOverlay.FindViewById<TextView>(Resource.Id.topText).Text = scanner.TopText;
                zxingOverlay.FindViewById<TextView>(Resource.Id.bottomText).Text = scanner.BottomText;
               
                scanner.CustomOverlay = zxingOverlay;

                // An empty list means no restriction, so the parameterless Scan is used with the
                // scanner's defaults.
                var formats = getPossibleFormats();

                ZXing.Result result;
                if (formats.Count > 0)
                {
                    result = await scanner.Scan(new MobileBarcodeScanningOptions { PossibleFormats = formats });
                }
                else
                {
                    result = await scanner.Scan();
                }

                
                // A cancelled scan yields a null result, and it gets the failure tone with the
                // text box left unchanged, just as blank text does.
                if (string.IsNullOrWhiteSpace(result?.Text)) {
                    this.PlaySound(false);
                }
                else
                {
                    // The order is fill the text, sound the success tone (which blocks for about a
                    // second), then try to advance.
                    this.editText.Text = result.Text;
                    this.PlaySound(true);
                    await this.ExecuteNextQuestion();
                }

                
            }
            catch
            {
                // Possible that camera is already in use or dont has a camera.
            }
        }
        /// <summary>
        /// Does nothing if the answer is invalid. Otherwise it polls every 20 ms on a pool thread
        /// for up to 5000 ms until the fragment is resumed, for example after the scanner screen
        /// closes, and then executes the command once. If the fragment resumes after 300 ms, about
        /// 15 polls pass before the command runs; if it never resumes within 5 s, nothing happens.
        /// </summary>
        private async Task ExecuteNextQuestion()
        {
            if (!this.ViewModel.AnswerValid) { return; }
            await Task.Run(async () =>
            {
                var t = System.Diagnostics.Stopwatch.StartNew();
                while (t.ElapsedMilliseconds < 5000)
                {
                    if (this.IsResumed)
                    {
                        if (this.NextQuestionCommand == null) break;
                        this.NextQuestionCommand.Execute(null);
                        break;
                    }
                    await Task.Delay(20);
                }
            });
        }

        /// <summary>
        /// True, meaning the torch is on, gives the label for switching the lamp off.
        /// </summary>
        private string FlashText(bool onOrOff) {
            if (onOrOff)
            {
                return "Lamp uitzetten";
            }
            else
            {
                return "Lamp aanzetten";
            }

        }
        /// <summary>
        ///  Verzamel de mogelijk scanners
        /// </summary>
        /// <returns></returns>
        private List<BarcodeFormat> getPossibleFormats()
        {
            // Returns an empty list when the current question is not an EnhancedStringQuestion or
            // its types are neither All1d nor All2d.
            var formats = new List<BarcodeFormat>();
            var q = this.ViewModel.CurrentQuestion as EnhancedStringQuestion;
            if (q == null) return formats;
            if (q.EnabledBarcodeTypes == BarcodeTypes.All1d)
            {  
                formats.Add(BarcodeFormat.All_1D);
            }
            else if (q.EnabledBarcodeTypes == BarcodeTypes.All2d)
            {
                // All2d is expanded into these five 2D formats.
                formats.Add(BarcodeFormat.QR_CODE);
                formats.Add(BarcodeFormat.DATA_MATRIX);
                formats.Add(BarcodeFormat.MAXICODE);
                formats.Add(BarcodeFormat.PDF_417);
                formats.Add(BarcodeFormat.AZTEC);
            }
            return formats;
        }

        /// <summary>
        /// Geluidjes afspelen
        /// 
        /// https://developer.android.com/reference/android/media/ToneGenerator.html?hl=nl
        /// 
        /// </summary>
        /// <param name="succes"></param>
        private void PlaySound(bool succes)
        {
            // The generator plays on the alarm stream at volume 100.
            ToneGenerator toneG = new ToneGenerator(global::Android.Media.Stream.Alarm, 100);
                if (succes)
                {
                    toneG.StartTone(Tone.PropBeep2);
                }
                else {
                    toneG.StartTone(Tone.CdmaAlertCallGuard);
                }
                // Sleeping 1000 ms lets the tone sound before Release and blocks the calling
                // thread for that whole second.
                global::Android.OS.SystemClock.Sleep(1000);
                toneG.Release();

        }

        public override void OnResume()
        {
            base.OnResume();


        }

        public override void OnStop()
        {
            // The keyboard forced open in OnCreateView is closed here so it does not outlive the
            // fragment.
            this.HideKeyboard();
            base.OnStop();
        }
        // hide the keyboard
        public void HideKeyboard()
        {
            var inputMethodManager = (InputMethodManager)this.Activity.GetSystemService(Android.Content.Context.InputMethodService);
            var activity = this.Activity as Activity;
            // The window token comes from the focused view, so nothing is hidden when no view has
            // focus.
            var currentFocus = activity.CurrentFocus;
            if (currentFocus != null)
            {
                inputMethodManager.HideSoftInputFromWindow(currentFocus.WindowToken, 0);
            }
        }
    }
}
