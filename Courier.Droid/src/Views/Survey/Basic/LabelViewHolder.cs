using System;
using System.Reactive.Linq;
using Android.Views;
using Android.Widget;
using Courier.ViewModels.Survey.Basic;
using ReactiveUI;

namespace Courier.Droid.Views.Survey.Basic
{
    /// <summary>
    /// A text shown between the questions of a survey page.
    /// </summary>
    public class LabelViewHolder : BaseViewHolder<LabelViewModel>
    {
        public LabelViewHolder(ViewGroup parent) : base(new TextView(parent.Context))
        {
            this.WhenAnyValue(x => x.ViewModel)
                .Where(viewModel => viewModel != null)
                .Subscribe(viewModel => ((TextView) ItemView).Text = viewModel.Text);
        }
    }
}
