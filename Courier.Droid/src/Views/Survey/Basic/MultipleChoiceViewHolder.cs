/*
 * Shows a multiple-choice question as a nested vertical list of its options. Whenever a non-null
 * view model is assigned, a new MultipleChoiceOptionAdapter built from it is set on the inner
 * list, so rebinding the holder replaces that adapter.
 */
using System;
using System.Reactive.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using ReactiveUI;
using Survey.Models.Basic.Question;
using Courier.ViewModels.Survey.Basic.Question;

namespace Courier.Droid.Views.Survey.Basic
{
    public class MultipleChoiceViewHolder : BaseViewHolder<MultipleChoiceViewModel>
    {
        public MultipleChoiceViewHolder(ViewGroup parent)
            : base(parent, Resource.Layout.e_reservation_survey_multiple_choice_view)
        {
            // Resolves the private RecyclerView property from the inflated layout before it is
            // used below.
            this.WireUpControls();

            var layoutManager = new LinearLayoutManager(parent.Context);
            SurveyMultipleChoiceRecyclerView.SetLayoutManager(layoutManager);

            // GetDimension returns pixels as a float; the cast drops any fraction.
            var list_item_divider_height = (int)parent.Context.Resources.GetDimension(Resource.Dimension.App_WhiteSpace);
            SurveyMultipleChoiceRecyclerView.AddItemDecoration(new DividerItemDecoration(list_item_divider_height));

            // Skips null so clearing the view model leaves the previous adapter in place.
            this
                .WhenAnyValue(x => x.ViewModel)
                .Where(viewModel => viewModel != null)
                .Do(viewModel => SurveyMultipleChoiceRecyclerView.SetAdapter(new MultipleChoiceOptionAdapter(viewModel)))
                .Subscribe();
        }

        private RecyclerView SurveyMultipleChoiceRecyclerView { get; set; }
    }
}
