/*
 * Binds a signature pad to the view model's point array in both directions. Saved points are drawn
 * back when the view is created, and a pad with no saved points is cleared on resume. Each
 * finished stroke copies all pad points into the view model, and the clear label empties both the
 * pad and the value.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Views;
using QualaDor.Reporter.Plugins.MultiMedia.Domain;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Evrinor.Core.ViewModels;
using View = Android.Views.View;

namespace Evrinor.Ui.Droid.Cloud.Fragments
{
    [MvxFragmentPresentation(typeof(ReporterViewModel), FragmentContentId = Resource.Id.reporter_content_frame, AddToBackStack = true)]
    [Register("evrinor.ui.droid.cloud.fragments.ReporterSignaturePadFragment")]
    public class ReporterSignaturePadFragment : BaseFragment<SignaturePadViewModel>, View.IOnTouchListener, View.IOnClickListener
    {
        private SignaturePad.SignaturePadView signaturePadView;

        protected override int FragmentId
        {
            get { return Resource.Layout.fragment_reporter_question_signature_pad; }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);

            signaturePadView = view.FindViewById<SignaturePad.SignaturePadView>(Resource.Id.signaturePad);
            signaturePadView.StrokeWidth = 20.0f;
            signaturePadView.StrokeColor = new global::Android.Graphics.Color(0, 0, 0);
            signaturePadView.BackgroundColor = new global::Android.Graphics.Color(255, 255, 255);
            signaturePadView.CaptionText = "Boven deze lijn tekenen";
            signaturePadView.ClearLabelText = "Legen";

            signaturePadView.SetOnTouchListener(this);
            signaturePadView.ClearLabel.SetOnClickListener(this);

            if (ViewModel.Value != null)
            {
                // Saved PointFR values are converted to System.Drawing.PointF, the type the pad
                // loads.
                signaturePadView.LoadPoints(ViewModel.Value.Select(point => new System.Drawing.PointF(point.X, point.Y)).ToArray());
            }

            return view;
        }

        public override void OnResume()
        {
            if (ViewModel?.Value == null || ViewModel.Value.Length < 1)
            {
                signaturePadView.Clear();
            }
            base.OnResume();
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            if (e.Action == MotionEventActions.Up)
            {
                // The pad handles the Up event first, so the last stroke is part of Points before
                // they are read. Returning true then consumes the event, while other actions
                // return false and reach the pad's own touch handling.
                v.OnTouchEvent(e);

                // A blank pad leaves the previous value untouched rather than storing an empty
                // array.
                if (!signaturePadView.IsBlank)
                {
                    ViewModel.Value = signaturePadView.Points
                        .Select(point => new PointFR(point.X, point.Y))
                        .ToArray();
                }

                return true;
            }

            return false;
        }

        public void OnClick(View v)
        {
            // The value and the pad are reset together so they stay in step.
            ViewModel.Value = null;
            signaturePadView.Clear();
        }
    }
}
