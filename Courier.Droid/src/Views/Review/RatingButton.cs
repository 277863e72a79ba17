/*
 * A single rating choice that inflates its layout into itself, binds the Button and Root members
 * by resource id, and adds a centred ImageView whose drawable comes from the element's android:src
 * attribute. Select switches between the chosen and unchosen looks by changing the root
 * background's drawable level, the icon size and its opacity. Reset restores the initial look.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using ReactiveUI;

namespace Courier.Droid.Views.Review {
    public class RatingButton : ReactiveFrameLayout {
        private const int BackgroundLevelDefault = 0;
        private const int BackgroundLevelSelected = 1;

        /// <summary>
        /// The integer 1 converts to 1f when assigned to the float Alpha.
        /// </summary>
        private const int AlphaOpaque = 1;
        private const float AlphaTransparent = .32f;

        private int _imageSize;
        private int _imageSizeSelected;

        public bool IsSelected { get; private set; }

        private ImageView Image { get; set; }

        [WireUpResource]
        public Button Button { get; private set; }

        [WireUpResource]
        private FrameLayout Root { get; set; }

        /// <summary>
        /// Runs when the runtime wraps an existing Java instance. It skips Init, so Image and the
        /// sizes are set only through the other constructors.
        /// </summary>
        protected RatingButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {
        }

        public RatingButton(Context context) : base(context) {
            Init(context, null);
        }

        public RatingButton(Context context, IAttributeSet attrs) : base(context, attrs) {
            Init(context, attrs);
        }

        public RatingButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) {
            Init(context, attrs);
        }

        public RatingButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes) {
            Init(context, attrs);
        }

        private void Init(Context context, IAttributeSet attrs) {
            Inflate(context, Resource.Layout.rating_button, this);
            // ExplicitOptIn binds only members marked WireUpResource, so Root must be wired here
            // before the AddView call below uses it.
            this.WireUpControls(ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);

            // Dimensions come back in pixels as floats and are truncated to whole pixels.
            _imageSize = (int) context.Resources.GetDimension(Resource.Dimension.ImageSmall);
            _imageSizeSelected = (int) context.Resources.GetDimension(Resource.Dimension.ImageMedium);

            Image = new ImageView(context) {
                LayoutParameters = new FrameLayout.LayoutParams(_imageSize, _imageSize) {Gravity = GravityFlags.Center}
            };

            var typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.RatingButton);

            Image.SetImageDrawable(typedArray.GetDrawable(Resource.Styleable.RatingButton_android_src));

            Root.AddView(Image);

            // The styled attribute array must be recycled once the drawable has been read.
            typedArray.Recycle();
        }

        public void Select(bool selected) {
            IsSelected = selected;

            (Root.Background)?.SetLevel(IsSelected ? BackgroundLevelSelected : BackgroundLevelDefault);

            // A chosen icon grows to the medium size at full opacity, while an unchosen one uses
            // the small size at 0.32 alpha.
            var imageSize = IsSelected ? _imageSizeSelected : _imageSize;

            var layoutParams = Image.LayoutParameters;
            layoutParams.Height = imageSize;
            layoutParams.Width = imageSize;
            // Reassigning the layout params and then calling RequestLayout makes the size change
            // take effect.
            Image.LayoutParameters = layoutParams;

            Image.Alpha = IsSelected ? AlphaOpaque : AlphaTransparent;

            RequestLayout();
        }

        /// <summary>
        /// Unlike Select(false), Reset leaves the icon fully opaque, which is the look used when
        /// nothing has been chosen.
        /// </summary>
        public void Reset() {
            IsSelected = false;
            
            (Root.Background)?.SetLevel(BackgroundLevelDefault);

            var layoutParams = Image.LayoutParameters;
            layoutParams.Height = _imageSize;
            layoutParams.Width = _imageSize;
            Image.LayoutParameters = layoutParams;

            Image.Alpha = AlphaOpaque;

            RequestLayout();
        }
    }
}
