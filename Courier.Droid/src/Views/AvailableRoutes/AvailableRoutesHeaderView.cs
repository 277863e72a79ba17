/*
 * Shows a day header from an AvailableRoutesHeaderViewModel: the layout is inflated into the
 * frame, opted-in controls are wired, then colors and texts are filled from the view model.
 * Populate can rebind the view to another view model and does nothing when given the same
 * instance. ViewModel raises change notifications for ReactiveUI, and the untyped IViewFor
 * property casts to the header type.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using ReactiveUI;
using ReactiveUI.AndroidX;
using Courier.ViewModels;
using System;
using Android.Views;
using Android.Widget;

namespace Courier.Droid.Views.AvailableRoutes
{
    public class AvailableRoutesHeaderView: ReactiveFrameLayout, IViewFor<AvailableRoutesHeaderViewModel>
    {
        private AvailableRoutesHeaderViewModel _viewModel;
        private readonly AvailableRoutesHeaderStyler _availableRoutesHeaderStyler;

        /// <summary>
        /// The JNI constructor sets up neither the styler nor the layout.
        /// </summary>
        protected AvailableRoutesHeaderView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AvailableRoutesHeaderView(Android.Content.Context context, AvailableRoutesHeaderViewModel viewModel) : base(context)
        {
            _availableRoutesHeaderStyler = new AvailableRoutesHeaderStyler(context);

            Init(context, viewModel);
        }

        private void Init(Android.Content.Context context, AvailableRoutesHeaderViewModel viewModel)
        {
            Inflate(context, Resource.Layout.view_available_routes_header, this);
            // ExplicitOptIn wires only properties marked WireUpResource, matched to layout ids by
            // name; it must run after Inflate so those views exist.
            this.WireUpControls(ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);
            Populate(viewModel);
        }

        public void Populate(AvailableRoutesHeaderViewModel viewModel)
        {
            // This is a reference comparison, so passing the same instance skips restyling even if
            // its values changed.
            if (ViewModel == viewModel)
            {
                return;
            }

            ViewModel = viewModel;
            _availableRoutesHeaderStyler.Style(HeaderContainer, HeaderWeekDay, HeaderDay, viewModel.Today);
            HeaderWeekDay.Text = viewModel.WeekDay;
            HeaderDay.Text = viewModel.Day;
        }

        public AvailableRoutesHeaderViewModel ViewModel {
            get => _viewModel;
            set
            {
                this.RaisePropertyChanging();
                _viewModel = value;
                this.RaisePropertyChanged();
            }
        }

        [WireUpResource]
        private LinearLayout HeaderContainer { get; set; }

        [WireUpResource]
        private TextView HeaderWeekDay { get; set; }

        [WireUpResource]
        private TextView HeaderDay { get; set; }

        object IViewFor.ViewModel {
            get => ViewModel;
            // A value of another type throws InvalidCastException; null passes through.
            set => ViewModel = (AvailableRoutesHeaderViewModel) value;
        }
    }
}
