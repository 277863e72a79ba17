/*
 * Turns a survey page's list of component presentations into RecyclerView rows. GetItemViewType
 * maps each concrete view model type to an integer constant, and OnCreateViewHolder maps that
 * constant back to the matching view holder, so the two switches must stay in step.
 * OnBindViewHolder then hands the presentation to the holder as its ViewModel. For example, a
 * MultipleChoiceViewModel at position 3 yields 7, OnCreateViewHolder(7) creates a
 * MultipleChoiceViewHolder, and binding sets its ViewModel, which builds the option list.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using ReactiveUI;
using Survey.Presentation.Interfaces;
using Courier.Droid.Views.Survey.Advanced.Question;
using Courier.Droid.Views.Survey.Basic;
using Courier.Droid.Views.Survey.Basic.Question;
using Courier.ViewModels.Survey.Advanced.Question;
using Courier.ViewModels.Survey.Basic;
using Courier.ViewModels.Survey.Basic.Question;

namespace Courier.Droid.Views.Survey
{
    public class SurveyPageAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Read by position in all three adapter callbacks.
        /// </summary>
        private readonly IReadOnlyList<IComponentPresentation> _componentPresentations;
        /// <summary>
        /// View type ids; their values only need to be distinct and used identically in both
        /// switches.
        /// </summary>
        private const int ViewTypeLabel = 0;
        private const int ViewTypeList = 1;
        private const int ViewTypeBoolean = 2;
        private const int ViewTypeDateTime = 3;
        private const int ViewTypeDuration = 4;
        private const int ViewTypeDrawing = 5;
        private const int ViewTypeFile = 6;
        private const int ViewTypeMultipleChoice = 7;
        private const int ViewTypeNumber = 8;
        private const int ViewTypeText = 9;
        private const int ViewTypeBarcode = 10;
        private const int ViewTypeStepper = 11;
        private const int ViewTypeMultipleBarcode = 12;
        private const int ViewTypePhoto = 13;

        public SurveyPageAdapter(IReadOnlyList<IComponentPresentation> componentPresentations)
        {
            _componentPresentations = componentPresentations;
            // The count is read once here, so items later added to or removed from the list do not
            // change ItemCount.
            ItemCount = _componentPresentations.Count;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Holders that do not implement IViewFor are left unbound.
            if (holder is IViewFor viewHost)
                viewHost.ViewModel = _componentPresentations[position];
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // A view type with no case here throws instead of returning null to RecyclerView.
            return viewType switch
            {
                ViewTypeLabel => new LabelViewHolder(parent),
                ViewTypeList => new ListViewHolder(parent),
                ViewTypeBoolean => new BooleanViewHolder(parent),
                ViewTypeDateTime => new DateTimeViewHolder(parent),
                ViewTypeDuration => new DurationViewHolder(parent),
                ViewTypeDrawing => new DrawingViewHolder(parent),
                ViewTypeFile => new FileViewHolder(parent),
                ViewTypeMultipleChoice => new MultipleChoiceViewHolder(parent),
                ViewTypeNumber => new NumberViewHolder(parent),
                ViewTypeStepper => new StepperViewHolder(parent),
                ViewTypeText => new TextViewHolder(parent),
                ViewTypeBarcode => new BarcodeViewHolder(parent),
                ViewTypeMultipleBarcode => new MultipleBarcodeViewHolder(parent),
                ViewTypePhoto => new PhotoViewHolder(parent),
                _ => throw new ArgumentOutOfRangeException(nameof(viewType))
            };
        }

        public override int GetItemViewType(int position)
        {
            // Type patterns are tried in order and the first match wins, so a view model derived
            // from another listed type would get the earlier case's view type.
            return _componentPresentations[position] switch
            {
                LabelViewModel _ => ViewTypeLabel,
                ListViewModel _ => ViewTypeList,
                BooleanViewModel _ => ViewTypeBoolean,
                DateTimeViewModel _ => ViewTypeDateTime,
                DurationViewModel _ => ViewTypeDuration,
                DrawingViewModel _ => ViewTypeDrawing,
                FileViewModel _ => ViewTypeFile,
                MultipleChoiceViewModel _ => ViewTypeMultipleChoice,
                NumberViewModel _ => ViewTypeNumber,
                StepperViewModel _ => ViewTypeStepper,
                TextViewModel _ => ViewTypeText,
                BarcodeViewModel _ => ViewTypeBarcode,
                MultipleBarcodeViewModel _ => ViewTypeMultipleBarcode,
                PhotoViewModel _ => ViewTypePhoto,
                _ => throw new ArgumentOutOfRangeException(nameof(position))
            };
        }

        /// <summary>
        /// Fixed at construction.
        /// </summary>
        public override int ItemCount { get; }
    }
}
