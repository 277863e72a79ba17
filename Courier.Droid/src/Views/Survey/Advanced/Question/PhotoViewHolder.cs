/*
 * Renders a survey photo question as a RecyclerView row and keeps it in step with its view model.
 * On activation it watches the view model's Input list. When the list holds a photo, the row
 * switches to completed styling and shows a square thumbnail of the first photo. When the list is
 * empty, it shows a padded placeholder icon. Button taps run PhotoCommand, and each value that
 * command emits navigates to the camera from this row's view.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Navigation;
using AndroidX.RecyclerView.Widget;
using Courier.Droid.Services.Navigation;
using Courier.Resources;
using Courier.ViewModels.Survey.Advanced.Question;
using ReactiveUI;
using ReactiveUI.AndroidX;
using Survey.Models.Basic.Question;

namespace Courier.Droid.Views.Survey.Advanced.Question
{
    public class PhotoViewHolder : BaseViewHolder<PhotoViewModel>
    {
        /// <summary>
        /// Levels passed to SetLevel on the action image background, so that drawable can show a
        /// different state for unanswered and answered questions.
        /// </summary>
        private const byte ActionImageLevelDefault = 0;
        private const byte ActionImageLevelCompleted = 1;
        public PhotoViewHolder(ViewGroup parent) : base(parent, Resource.Layout.adapter_survey_item_photo)
        {
            // Fills the private view properties below from the inflated layout, so it must run
            // before any of them is used.
            this.WireUpControls();
            // Color state lists are resolved once per holder and then reused on every Input
            // change.
            var titleColorDefault = ContextCompat.GetColorStateList(parent.Context, Resource.Color.colorAppTextPrimary);
            var titleColorCompleted = ContextCompat.GetColorStateList(parent.Context, Resource.Color.colorAppTextAccentDark);
            var messageColorDefault = ContextCompat.GetColorStateList(parent.Context, Resource.Color.colorAppTextSecundary);
            var messageColorCompleted = ContextCompat.GetColorStateList(parent.Context, Resource.Color.colorAppTextAccent);
            
            SurveyPhotoTitle.Text = AppResources.SurveyPhotoTitle;
            SurveyPhotoMessage.Text = AppResources.SurveyPhotoMessage;
            
            
            this.WhenActivated(disposables =>
            {
                this.WhenAnyValue(x => x.ViewModel.Input)
                    .Do(photos =>
                    {
                        // Answered means at least one photo; only the first is previewed.
                        var isAnswered = photos.Any();
                        SurveyPhotoCompletedImage.Visibility = isAnswered ? ViewStates.Visible : ViewStates.Gone;
                        SurveyPhotoTitle.SetTextColor(isAnswered ? titleColorCompleted : titleColorDefault);
                        SurveyPhotoMessage.Text = isAnswered ? AppResources.SurveyPhotoMessageCompleted : AppResources.SurveyPhotoMessage;
                        SurveyPhotoMessage.SetTextColor(isAnswered ? messageColorCompleted : messageColorDefault);
                        SurveyPhotoActionImage.SetImageResource(isAnswered ? Resource.Drawable.bg_action_container_badged : Resource.Drawable.bg_action_container);
                        // If the action image has no background, setting the level is skipped.
                        SurveyPhotoActionImage.Background?.SetLevel(isAnswered ? ActionImageLevelCompleted : ActionImageLevelDefault);
                        if (isAnswered)
                        {
                            // Decodes the full stored photo, then ExtractThumbnail center-crops
                            // and scales it to a square. GetDimension returns pixels, so 120dp at
                            // density 2 gives a 240x240 thumbnail.
                            var imageSource = photos.First().File.ToArray();
                            var originalBitmap = BitmapFactory.DecodeByteArray(imageSource, 0, imageSource.Length);
                            var imageSize = (int) parent.Context.Resources.GetDimension(Resource.Dimension.maxWidthPhotoPreview);
                            var reducedBitmap = ThumbnailUtils.ExtractThumbnail(originalBitmap, imageSize, imageSize);

                            SurveyPhotoImage.SetImageBitmap(reducedBitmap);
                            // Padding is removed so the thumbnail fills the view, and clipping
                            // keeps it within the view's outline.
                            SurveyPhotoImage.SetPadding(0, 0, 0, 0);
                            SurveyPhotoImage.ClipToOutline = true;
                        }
                        else
                        {
                            // The sizeXXL pixel value pads all four sides, shrinking the
                            // placeholder icon inside the view.
                            var imageSize = (int) parent.Context.Resources.GetDimension(Resource.Dimension.sizeXXL);
                            SurveyPhotoImage.SetImageResource(Resource.Drawable.ic_photo);
                            SurveyPhotoImage.SetPadding(imageSize, imageSize, imageSize, imageSize);
                            SurveyPhotoImage.ClipToOutline = false;                            
                        }
                    })
                    .Subscribe()
                    .DisposeWith(disposables);
                
                // Results are moved to the main thread before navigating, and the row's own View
                // is used to locate the navigation controller.
                this.WhenAnyObservable(x => x.ViewModel.PhotoCommand)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(args => { Navigation.FindNavController(View).NavigateToCamera(args); })
                    .Subscribe().DisposeWith(disposables);
                
                // Ties the button's clicks to PhotoCommand for as long as the holder is activated.
                this.BindCommand(ViewModel, x => x.PhotoCommand, x => x.SurveyPhotoButton)
                    .DisposeWith(disposables);
            });
        }

        #region Private Properties

        private ImageView SurveyPhotoImage { get; set; }
        private ImageView SurveyPhotoCompletedImage { get; set; }
        private ImageView SurveyPhotoActionImage { get; set; }
        private TextView SurveyPhotoTitle { get; set; }
        private TextView SurveyPhotoMessage { get; set; }
        private Button SurveyPhotoButton { get; set; }

        #endregion
    }
}
