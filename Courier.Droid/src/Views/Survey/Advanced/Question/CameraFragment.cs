/*
 * Runs a camera screen for a survey question. The user takes a photo through the view model's
 * command or picks an image from the device library, sees it in a preview, and then deletes it to
 * try again or confirms it. OnCreate builds the view model from a caller id taken from saved state
 * or navigation arguments, and OnSaveInstanceState stores that id so it survives recreation.
 * Camera shots and library picks both end in ProcessPhoto. Confirming writes the photo bytes into
 * the previous back stack entry's saved state and navigates up.
 */
using System;
using System.IO;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Navigation;
using Courier.Droid.Extensions;
using Courier.Droid.Services.Navigation;
using Courier.Models.Navigation;
using Courier.ViewModels.Survey.Advanced.Question;
using ReactiveUI;
using ReactiveUI.AndroidX;
using EvriNor.Mobile.Camera.Models;
using EvriNor.Mobile.Camera.Platforms.Android.Views;
using EvriNor.Mobile.Camera.Services.Interfaces;
using Splat;
using Xamarin.Essentials;

namespace Courier.Droid.Views.Survey.Advanced.Question
{
    /// <summary>
    /// Screen that can hold only one previewed photo at a time; the capture controls (PhotoGroup)
    /// and the preview controls (PreviewGroup) are shown alternately.
    /// </summary>
    public class CameraFragment : BaseCourierCameraFragment<CameraViewModel>
    {
        /// <summary>
        /// Key under which the result bundle is set in the previous back stack entry's
        /// SavedStateHandle; inside that bundle the bytes are keyed by the caller id.
        /// </summary>
        public const string CameraResultKey = "CameraResultKey";
        /// <summary>
        /// Bundle key that carries the caller id across fragment recreation.
        /// </summary>
        private const string CallerIdKey = "CallerId";

        /// <summary>
        /// Pixel sizes read once in OnCreate; the inset handler adds the system bar insets to them.
        /// </summary>
        private float _photoButtonBottomMargin;
        private float _deleteButtonTopMargin;
        private float _confirmationButtonBottomMargin;
        /// <summary>
        /// Also used as both sides of the square thumbnail size on API 29 and up.
        /// </summary>
        private float _cameraLibraryButtonSize;

        [WireUpResource]
        private AutoFitTextureView CameraView { get; set; }

        [WireUpResource]
        protected override ImageButton CameraBackButton { get; set; }

        [WireUpResource]
        protected override ImageButton CameraFlashButton { get; set; }

        [WireUpResource]
        private View LibraryButtonBackground { get; set; }

        [WireUpResource]
        private ImageButton LibraryButton { get; set; }

        [WireUpResource]
        private Button PhotoButton { get; set; }

        [WireUpResource]
        private ImageView PhotoPreview { get; set; }

        [WireUpResource]
        private ImageButton DeleteButton { get; set; }

        [WireUpResource]
        private Button ConfirmationButton { get; set; }

        [WireUpResource]
        private Group PhotoGroup { get; set; }

        [WireUpResource]
        private Group PreviewGroup { get; set; }

        [WireUpResource]
        private ProgressBar Progress { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _photoButtonBottomMargin = Resources.GetDimension(Resource.Dimension.course_item_margin);
            _deleteButtonTopMargin = Resources.GetDimension(Resource.Dimension.camera_status_bar_margin);
            _confirmationButtonBottomMargin = Resources.GetDimension(Resource.Dimension.camera_navigation_bar_margin);
            _cameraLibraryButtonSize = Resources.GetDimension(Resource.Dimension.camera_library_button_size);

            if (savedInstanceState != null)
            {
                // When the fragment is recreated, its arguments are not read again; the id saved
                // by OnSaveInstanceState is used instead.
                ViewModel = new CameraViewModel(savedInstanceState.GetString(CallerIdKey));

                return;
            }

            var cameraArgs = Arguments.GetCameraArgs();
            ViewModel = new CameraViewModel(cameraArgs.CallerId);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.fragment_existing_camera, container, attachToRoot: false);

            this.WireUpControls(v, ReactiveUI.ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);

            // The camera service stays registered from view creation until OnDestroyView
            // unregisters it.
            Locator.CurrentMutable.RegisterConstant<ICameraService>(AndroidCameraService);

            ConfirmationButton.Text = Courier.Resources.AppResources.SurveyPhotoConfirmationText;

            // Shared between activations of this view, so the library thumbnail is not requested
            // again on each resume once the flag is set.
            var storagePermissionAsked = false;

            LibraryButton.Events()
                .Click
                .Select(_ =>
                {
                    // The spinner is hidden again below on every path: cancel, permission failure,
                    // unreadable file or success.
                    Progress.Visibility = ViewStates.Visible;

                    // Switch keeps only the newest click's picker result, so a pending pick from
                    // an earlier click is dropped.
                    return Xamarin.Essentials.FilePicker
                        .PickAsync(new PickOptions { FileTypes = FilePickerFileType.Images })
                        .ToObservable()
                        .Catch<FileResult, PermissionException>(exception => Observable.Return<FileResult>(null))
                        .ObserveOn(RxApp.TaskpoolScheduler);
                })
                .Switch()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(file =>
                {
                    // A null file means the pick was cancelled or a PermissionException was turned
                    // into null above, so nothing else runs for it.
                    if (file == null)
                    {
                        Progress.Visibility = ViewStates.Invisible;
                    }
                })
                .ObserveOn(RxApp.TaskpoolScheduler)
                .Where(file => file != null)
                // A file that cannot be read gives null, and like one that cannot be decoded it
                // shows no photo.
                .SelectMany(file => file.ToBytes().Catch(Observable.Return<byte[]>(null)))
                .Select(file =>
                {
                    // Null bytes and bytes BitmapFactory cannot decode both yield null, which
                    // becomes a null MediaFile and skips ProcessPhoto.
                    var bmp = file == null ? null : BitmapFactory.DecodeByteArray(file, 0, file.Length);
                    if (bmp == null)
                    {
                        return null;
                    }
                    var matrix = new Matrix();
                    matrix.PostRotate(90);
                    // The picked image is turned 90 degrees clockwise, so a 4000x3000 image
                    // becomes 3000x4000 before it is re-encoded.
                    var rotatedBitmap = Bitmap.CreateBitmap(bmp, 0, 0, bmp.Width, bmp.Height, matrix, true);
                    using var stream = new MemoryStream();
                    // Re-encoded as JPEG at quality 100, so the bytes sent on are always JPEG
                    // whatever format was picked.
                    rotatedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                    return stream.ToArray();
                })
                .Select(bytes => bytes == null ? null : new MediaFile(bytes))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(photo =>
                {
                    if (photo != null)
                    {
                        ProcessPhoto(photo);
                    }
                })
                .Do(_ => Progress.Visibility = ViewStates.Invisible)
                .Subscribe();

            //Necessary to ask storage OnResume because API 23 or upper requires other ways to ask
            WhenActivated(disposables =>
            {
                // The flag is set before the request, so a second activation while the request is
                // still pending does not ask again.
                if (!storagePermissionAsked)
                {
                    storagePermissionAsked = true;

                    Permissions.RequestAsync<Permissions.StorageRead>()
                        .ToObservable()
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Select(status =>
                        {
                            //If permission not granted ask it later
                            storagePermissionAsked = false;

                            // When the request completes, the flag ends true if permission is
                            // denied or the newest image's id was read. It ends false if no URI,
                            // cursor or row is found, and only those cases ask again on the next
                            // activation.
                            if (status != PermissionStatus.Granted)
                            {
                                //Force ask it later
                                storagePermissionAsked = true;

                                return null;
                            }

                            //Build the content URI for the library table of contents
                            var mediaContentUri = (int)Build.VERSION.SdkInt >= 29
                                ? MediaStore.Images.Media.GetContentUri(MediaStore.VolumeExternal)
#pragma warning disable 618
                                : MediaStore.Images.Media.ExternalContentUri;
#pragma warning restore 618
                            if (mediaContentUri == null)
                            {
                                return null;
                            }

                            //Retrieve the storage media
                            var mediaProjections = new[]
                            {
                                MediaStore.Images.ImageColumns.Id,
                                MediaStore.Images.ImageColumns.DateAdded
                            };
                            // Rows are sorted by DateAdded descending, so the first row is the
                            // most recently added image.
                            var cursor = Context.ContentResolver?.Query(mediaContentUri,
                                mediaProjections,
                                null, null,
                                $"{MediaStore.Images.ImageColumns.DateAdded} DESC");
                            if (cursor == null)
                            {
                                return null;
                            }

                            var columnIndex = cursor.GetColumnIndexOrThrow(MediaStore.Images.ImageColumns.Id);
                            //Moves the file pointer to the last picture
                            if (!cursor.MoveToNext())
                            {
                                return null;
                            }

                            storagePermissionAsked = true;
                            var imageId = cursor.GetLong(columnIndex);
                            var imageUri = ContentUris.WithAppendedId(
#pragma warning disable 618
                                MediaStore.Images.Media.ExternalContentUri,
#pragma warning restore 618
                                imageId);

                            //Load a scaled down version of the given image.
                            if ((int)Build.VERSION.SdkInt < 29)
                            {
#pragma warning disable 618
                                // Before API 29 the thumbnail comes from the MediaStore thumbnail
                                // table in its mini size.
                                return MediaStore.Images.Thumbnails.GetThumbnail(Context.ContentResolver, imageId, ThumbnailKind.MiniKind, null);
#pragma warning restore 618
                            }
                            var size = new Size((int) _cameraLibraryButtonSize, (int) _cameraLibraryButtonSize);
                            // From API 29 on, the thumbnail is loaded at the library button's
                            // square size.
                            return Context.ContentResolver?.LoadThumbnail(imageUri, size, null);
                        })
                        .Where(thumbnail => thumbnail != null)
                        .Do(thumbnail =>
                        {
                            // ClipToOutline clips the thumbnail to the button's outline shape; the
                            // button stays hidden when no thumbnail is found.
                            LibraryButtonBackground.Visibility = ViewStates.Visible;
                            LibraryButton.SetImageBitmap(thumbnail);
                            LibraryButton.ClipToOutline = true;
                            LibraryButton.Visibility = ViewStates.Visible;
                        })
                        .Subscribe();
                }

                //Remove already captured photos
                View.FindNavController().PreviousBackStackEntry.SavedStateHandle.Remove(CameraResultKey);

                // Navigation requests from the view model are followed on the main thread while
                // the view is active.
                this.WhenAnyObservable(x => x.ViewModel.NavigateUp)
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Subscribe(_ => View.FindNavController().NavigateUp())
                        .DisposeWith(disposables);

                //Photos
                ViewModel.TakePhotoCommand
                        .Where(photo => photo != null)
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(ProcessPhoto)
                        .Catch((Exception _) => Observable.Return<MediaFile>(null))
                        .Subscribe()
                        .DisposeWith(disposables);

                //Photo button
                this.BindCommand(ViewModel, x => x.TakePhotoCommand, x => x.PhotoButton)
                        .DisposeWith(disposables);
            });

            return v;
        }

        /// <summary>
        /// Shows the photo in place of the camera controls and wires Delete and Confirm for this
        /// photo only.
        /// </summary>
        private void ProcessPhoto(MediaFile photo)
        {
            var photoBytes = photo.Bytes;
            var bmp = BitmapFactory.DecodeByteArray(photoBytes, 0, photoBytes.Length);

            PhotoPreview.SetImageBitmap(bmp);
            PhotoGroup.Visibility = ViewStates.Invisible;
            PreviewGroup.Visibility = ViewStates.Visible;

            //Avoid flickering caused by library button thumbnail load event
            var libraryVisibility = LibraryButton.Visibility;
            // The library visibility is saved first so that both Delete and Confirm can put back
            // what was shown before the preview.
            SetLibraryButtonVisibility(ViewStates.Invisible);

            // Holds both button subscriptions; disposing it on either click removes both, so a
            // later preview does not also run these handlers.
            var interactionDisposable = new CompositeDisposable();

            DeleteButton.Events()
                .Click
                .Do(_ =>
                {
                    PhotoPreview.SetImageBitmap(null);
                    PhotoGroup.Visibility = ViewStates.Visible;
                    PreviewGroup.Visibility = ViewStates.Invisible;
                    SetLibraryButtonVisibility(libraryVisibility);
                    interactionDisposable.Dispose();
                })
                .Subscribe()
                .DisposeWith(interactionDisposable);

            ConfirmationButton.Events()
                .Click
                .Do(_ =>
                {
                    PhotoPreview.SetImageBitmap(null);
                    PhotoGroup.Visibility = ViewStates.Visible;
                    PreviewGroup.Visibility = ViewStates.Invisible;
                    SetLibraryButtonVisibility(libraryVisibility);
                    interactionDisposable.Dispose();

                    //Send result to previous fragment
                    var navController = View.FindNavController();
                    var bundle = new Bundle();
                    // The caller id is the key inside the bundle, so the screen that opened the
                    // camera can find its own photo.
                    bundle.PutByteArray(ViewModel.CallerId, photoBytes);

                    navController.PreviousBackStackEntry.SavedStateHandle
                        .Set(CameraResultKey, bundle);

                    // The result is set before navigating up, so it is already in the previous
                    // entry when that screen comes back.
                    navController.NavigateUp();
                })
                .Subscribe()
                .DisposeWith(interactionDisposable);
        }

        public override void OnDestroyView()
        {
            // Pairs with the registration in OnCreateView, so the service does not outlive this
            // view.
            Locator.CurrentMutable.UnregisterCurrent<ICameraService>();

            base.OnDestroyView();
        }

        /// <summary>
        /// Gives the base camera fragment the texture view it previews on.
        /// </summary>
        protected override AutoFitTextureView GetCameraView()
        {
            return CameraView;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // ViewModel may be null here, in which case a null id is stored.
            outState.PutString(CallerIdKey, ViewModel?.CallerId);
            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// Pushes the buttons clear of the system bars. For example, with a 16 px dimension and a
        /// 48 px bottom inset, the photo button's bottom margin becomes 64 px.
        /// </summary>
        public override WindowInsets OnApplyWindowInsets(View v, WindowInsets insets)
        {
            // On API 30 and up, the insets are read by system bar type.
            if ((int)Build.VERSION.SdkInt >= 30)
            {
                //available on soft keyboards
                var bottomInsets = insets?.GetInsets(WindowInsets.Type.SystemBars())?.Bottom ?? 0;
                var bottomPhotoButtonLayout = PhotoButton.LayoutParameters as ConstraintLayout.LayoutParams;
                var bottomConfirmationButtonLayout = ConfirmationButton.LayoutParameters as ConstraintLayout.LayoutParams;
                bottomPhotoButtonLayout.BottomMargin = (int)_photoButtonBottomMargin + bottomInsets;
                bottomConfirmationButtonLayout.BottomMargin = (int)_confirmationButtonBottomMargin + bottomInsets;

                var topInsets = insets?.GetInsets(WindowInsets.Type.SystemBars())?.Top ?? 0;
                var topDeleteButtonLayout = DeleteButton.LayoutParameters as ConstraintLayout.LayoutParams;
                topDeleteButtonLayout.TopMargin = (int)_deleteButtonTopMargin + topInsets;
            }

            ////available on soft keyboards
            var bottomInsets2 = insets?.SystemWindowInsetBottom ?? 0;
            var bottomPhotoButtonLayout2 = PhotoButton.LayoutParameters as ConstraintLayout.LayoutParams;
            var bottomConfirmationButtonLayout2 = ConfirmationButton.LayoutParameters as ConstraintLayout.LayoutParams;
            bottomPhotoButtonLayout2.BottomMargin = (int)_photoButtonBottomMargin + bottomInsets2;
            bottomConfirmationButtonLayout2.BottomMargin = (int)_confirmationButtonBottomMargin + bottomInsets2;

            var topInsets2 = insets?.SystemWindowInsetTop ?? 0;
            var topDeleteButtonLayout2 = DeleteButton.LayoutParameters as ConstraintLayout.LayoutParams;
            topDeleteButtonLayout2.TopMargin = (int)_deleteButtonTopMargin + topInsets2;

            return base.OnApplyWindowInsets(v, insets);
        }

        /// <summary>
        /// The background and the button are always shown or hidden together.
        /// </summary>
        private void SetLibraryButtonVisibility(ViewStates visibility)
        {
            LibraryButtonBackground.Visibility = visibility;
            LibraryButton.Visibility = visibility;
        }
    }
}
