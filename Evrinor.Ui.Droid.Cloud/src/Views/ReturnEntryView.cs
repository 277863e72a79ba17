/*
 * Sets up the return-entry screen. After inflating the layout, it labels the total and pay-out
 * fields with texts from the view model's text source.
 */
using Android.App;
using Android.OS;
using Evrinor.Core.ViewModels.Returns;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Evrinor.Ui.Droid.Cloud.Views
{
    /// <summary>
    /// The returned products counted one by one, with what they are worth.
    /// </summary>
    [Activity(Label = "ReturnEntryView", Exported = false)]
    [MvxActivityPresentation]
    public class ReturnEntryView : BaseActivity<ReturnEntryViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_return_entry);
            // Both labels come from TextSource, the screen's own texts, not from BaseTextSource.
            SetText(Resource.Id.return_total_label, ViewModel.TextSource.GetText("TotalLabel"));
            SetText(Resource.Id.return_pay_out_label, ViewModel.TextSource.GetText("PayOutLabel"));
        }
    }
}
