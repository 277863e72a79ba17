/*
 * Base for activities that show a map, whose view model must supply location data. Bindings push
 * position, marker icon, messages and visibility from the view model into properties here. Setting
 * ShouldMapBeVisible to true shows the map fragment and requests the GoogleMap, and OnMapReady and
 * OnMapLoaded store it and place the device marker. Each marker widens a shared bounds builder
 * that drives camera moves. A user gesture sets MapMovedByUser, so later position updates stop
 * recentering until RecenterMap. App bar offsets become a MapsViewState and a percentage for
 * subclasses through OnAppBarStateChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Gms.Maps;
using Android.Graphics;
using Android.OS;
using Evrinor.Core.Interfaces;
using Android.Gms.Maps.Model;
using Android.Locations;
using Evrinor.Core.Models;
using Evrinor.Ui.Droid.Cloud.Views;
using Evrinor.Core.ViewModels;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.CoordinatorLayout.Widget;
using MvvmCross;
using MvvmCross.Converters;
using MvvmCross.ViewModels;
using Google.Android.Material.AppBar;
using Evrinor.Ui.Droid.Cloud.Utils;
using MvvmCross.Plugin.Color.Platforms.Android;
using Acr.UserDialogs;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.Windows.Input;
using MvvmCross.Binding.BindingContext;
using Android.Views;
using Android.Text;
using Android.Widget;
using Java.Lang;
using AndroidX.Core.Content;
using MvvmCross.DroidX.RecyclerView;
using Android.Content.Res;
using Android.Media;
using MvvmCross.WeakSubscription;
using AutoMapper;
using AutoMapper.Configuration;

using QualaDor.Plugins.Logger;
using Android.Provider;
using MvvmCross.Commands;
using MvvmCross.DroidX;

namespace Evrinor.Ui.Droid.Cloud
{
    /// <summary>
    /// This class exists to add a bunch of functionality (automatically loading user's location) to all
    /// Activities deriving from this one (the majority of evrinor activity derive from this at the moment)
    /// </summary>
    public class BaseMapsView<TViewModel> : BaseActivity<TViewModel>, IOnMapReadyCallback, AppBarLayout.IOnOffsetChangedListener, GoogleMap.IOnMapLoadedCallback, IGestureListener, GoogleMap.ICancelableCallback, GoogleMap.IOnMarkerClickListener where TViewModel : BaseMapsViewModel, ILocationsViewModel
    {
        /// <summary>
        /// Found in OnCreate. Once OnMapReady registers this activity, it reports touch gestures
        /// back through IGestureListener.
        /// </summary>
        protected TouchableMapFragment _mapFrag;
        /// <summary>
        /// Null until OnMapReady runs while the map is visible; the marker and camera methods check
        /// it and do nothing while it is null.
        /// </summary>
        protected GoogleMap _map;

        protected MvxSwipeRefreshLayout _refresher;
        protected AppBarLayout _appbar;
        protected CollapsingToolbarLayout _colToolbar;

        protected TextView _topBar;
        protected TextView _bottomBar;

        protected System.Windows.Input.ICommand _homeCommand;
        protected Evrinor.Core.Converters.AddressConverter _addressConverter = new Evrinor.Core.Converters.AddressConverter();

        /// <summary>
        /// Zoom used when the camera centres on one point, either a single-point bounds or the last
        /// known location.
        /// </summary>
        protected const float ZOOM_FACTOR = 12;

        protected BitmapDescriptor _currentMarkerIcon;
        /// <summary>
        /// Holds every marker position added since the last ClearMarkers; MoveCameraToPosition fits
        /// the camera to it.
        /// </summary>
        protected LatLngBounds.Builder _bounds = new LatLngBounds.Builder();
        /// <summary>
        /// Building an empty LatLngBounds.Builder throws, so SetMarkers checks this flag before it
        /// builds.
        /// </summary>
        private bool _boundsHasPoints = false;

        /// <summary>
        /// Binding target for the device marker image. The getter returns null and the binding to
        /// it is one-way from the view model.
        /// </summary>
        public byte[] CurrentMarkerIcon
        {
            get
            {
                return null;
            }
            set
            {

                try
                {
                    // Decodes the bytes into the icon used by AddCurrentPositionMarker. A null
                    // array throws on value.Length, which is logged here, and the previous icon
                    // stays in place.
                    _currentMarkerIcon = BitmapDescriptorFactory.FromBitmap(BitmapFactory.DecodeByteArray(value, 0, value.Length));
                }
                catch (System.Exception e)
                {
                    LogService.Error("failed to convert marker icon byte[]", e);
                }
            }
        }

        private bool mapMovedByUser = false;
        public bool MapMovedByUser
        {
            get
            {
                return mapMovedByUser;
            }
            set
            {
                // The hooks run only on a change, so repeated gestures call OnMapMovedByUser once
                // until something sets the flag back to false.
                if (mapMovedByUser != value)
                {
                    mapMovedByUser = value;
                    if (mapMovedByUser)
                    {
                        OnMapMovedByUser();
                    }
                    else
                    {
                        OnMapMovedBySystem();
                    }
                }
            }
        }

        /// <summary>
        /// Triggered whenever map is moved by the user so that maps can be updated accordingly.
        /// </summary>
        protected virtual void OnMapMovedByUser()
        {
        }

        /// <summary>
        /// Runs when the flag returns to false, as MoveCameraToPosition and RecenterMap do.
        /// </summary>
        protected virtual void OnMapMovedBySystem()
        {
        }

        /// <summary>
        /// Maps a Google marker Id to the identifier passed to AddMarker. Markers added with a
        /// blank identifier, such as the device marker, get no entry.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> _markerToParcelMap = new System.Collections.Generic.Dictionary<string, string>();
        protected System.Collections.Generic.Dictionary<string, string> MarkerToGroupIdentifier
        {
            get { return _markerToParcelMap; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Runs before any view lookup so a subclass can set its layout and title first.
            SetContent();

            // Set up toolbar, assume that AppBarLayout and Toolbar have the specified IDs and
            // layouts declared with CoordinatorLayout as the parent
            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);

            _colToolbar = FindViewById<CollapsingToolbarLayout>(Resource.Id.collapsing_toolbar);

            _colToolbar.SetExpandedTitleColor(Resource.Color.top_dark);
            _colToolbar.SetCollapsedTitleTextColor(Resource.Color.top_dark);
            _colToolbar.SetExpandedTitleTextAppearance(Resource.Style.TextAppearanceLargeItalic_Black);
            _colToolbar.SetCollapsedTitleTextAppearance(Resource.Style.TextAppearanceLargeItalic_Black);

            // Looked up through the framework FragmentManager, the same one ShouldMapBeVisible
            // uses to show and hide it.
            _mapFrag = (TouchableMapFragment)FragmentManager.FindFragmentById(Resource.Id.map);

            _topBar = FindViewById<TextView>(Resource.Id.tvTopBar);
            _bottomBar = FindViewById<TextView>(Resource.Id.tvBottomBar);

            // Applies the view model bindings after the map fragment and error bars are looked up
            // and before _refresher and _appbar are.
            BindingSetup();

            _refresher = FindViewById<MvxSwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            _appbar = FindViewById<AppBarLayout>(Resource.Id.appbarLayout);

            _appbar.TargetElevation = 0;

            // The toolbar's up button runs this command through OnOptionsItemSelected.
            _homeCommand = ViewModel.CloseCommand;

            var appBarLayoutParams = (CoordinatorLayout.LayoutParams)_appbar.LayoutParameters;
            // A new behavior carrying NotDraggableDragCallback replaces the layout's behavior so
            // the app bar cannot be dragged by touching it.
            var appBarLayoutBehavior = new AppBarLayout.Behavior();

            //Lock appbar in place
            appBarLayoutBehavior.SetDragCallback(new NotDraggableDragCallback());
            appBarLayoutParams.Behavior = appBarLayoutBehavior;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Both handled items return true even when their command cannot execute, so the base
            // handler never sees them.
            switch(item.ItemId)
            {
                case Android.Resource.Id.Home:
                    if (_homeCommand.CanExecute(null))
                    {
                        _homeCommand.Execute(null);
                    }
                    return true;
                case Resource.Id.menu_reload:
                    if (ViewModel.ReloadCommand.CanExecute(null))
                    {
                        ViewModel.ReloadCommand.Execute(null);
                    }
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Virtual so subclasses can add bindings. These four feed the setters that show the map,
        /// place the device marker and show messages, so an override that skips the base loses
        /// them.
        /// </summary>
        protected virtual void BindingSetup()
        {
            var set = this.CreateBindingSet<BaseMapsView<TViewModel>, BaseMapsViewModel>();
            set.Bind(this)
               .For(v => v.RecalculatingMessage)
               .To(vm => vm.RecalculatingMessage);
            set.Bind(this)
               .For(v => v.CurrentPosition)
               .To(vm => vm.CurrentPosition);
            set.Bind(this)
               .For(v => v.CurrentMarkerIcon)
               .To(vm => vm.CurrentMarkerIcon)
               .Mode(MvvmCross.Binding.MvxBindingMode.OneWay);
            // Setting this to true is what shows the fragment and asks for the GoogleMap.
            set.Bind(this)
                .For(v => v.ShouldMapBeVisible)
                .To(vm => vm.MapShouldBeVisible);
            set.Apply();


        }

        /// <summary>
        /// The idea behind SetContent is that any deriving classes can update themselves prior to anything else happening
        /// Maybe set layout, title, callbacks etc
        /// </summary>
        protected virtual void SetContent()
        {
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Attached only while resumed and removed in OnPause, so offset changes are ignored
            // while the activity is in the background.
            _appbar.AddOnOffsetChangedListener(this);

        }

        protected override void OnPause()
        {
            base.OnPause();

            _appbar.RemoveOnOffsetChangedListener(this);

        }

        private void MapsSetup()
        {
            // Asynchronous; Google Maps calls OnMapReady on this activity when the map is
            // available. It runs again each time ShouldMapBeVisible is set to true.
            _mapFrag.GetMapAsync(this);
        }

        /// <summary>
        /// ICancelableCallback members for AnimateCamera in MoveCameraToPosition; nothing happens
        /// when an animation ends or is cancelled.
        /// </summary>
        public void OnFinish()
        {
        }

        public void OnCancel()
        {
        }

        public void OnMapReady(GoogleMap map)
        {
            // If the map was hidden before the callback arrived, it is not stored and the marker
            // methods stay inert.
            if(!ShouldMapBeVisible)
            {
                return;
            }

            _map = map;
            // Routes drag and double-tap gestures to OnMove and OnDoubleTap.
            this._mapFrag.SetGestureListener(this);

            map.UiSettings.MapToolbarEnabled = false;

            // Places the device marker for a position that arrived before the map existed, then
            // fits the camera to it.
            if (CurrentPosition != null)
            {
                AddCurrentPositionMarker(CurrentPosition);
                MoveCameraToPosition(this._bounds.Build());
            }

            // From here on, every marker tap reaches OnMarkerClick.
            map.SetOnMarkerClickListener(this);
        }

        public void OnMapLoaded()
        {
            if (!ShouldMapBeVisible)
            {
                return;
            }

            if (_map != null)
            {
                // Jumps without animation to the last location at ZOOM_FACTOR. The SetMarkers call
                // that follows may then move the camera again to fit the markers.
                if (ViewModel.LocationService.LastLocation != null)
                {
                    var lastLocation = new LatLng(ViewModel.LocationService.LastLocation.Latitude, ViewModel.LocationService.LastLocation.Longitude);

                    _map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(lastLocation, ZOOM_FACTOR));
                }

                _map.UiSettings.ZoomControlsEnabled = false;
                _map.UiSettings.CompassEnabled = false;
            }

            SetMarkers();

        }

        private void MoveCameraToPosition(LatLngBounds routeBounds)
        {
            // Cleared before the visibility checks, so even a skipped move ends the user-moved
            // state.
            MapMovedByUser = false;

            if (!ShouldMapBeVisible)
            {
                return;
            }

            if (_map == null)
            {
                return;
            }

            // A bounds holding one point, such as only the device marker, has equal corners and is
            // shown centred at zoom 12. Otherwise the bounds are fitted with 80 pixels of padding.
            CameraUpdate cam = routeBounds.Northeast.Equals(routeBounds.Southwest) 
                ? CameraUpdateFactory.NewLatLngZoom(routeBounds.Center, ZOOM_FACTOR) 
                : CameraUpdateFactory.NewLatLngBounds(routeBounds, padding: 80);

            // Animates only from a zoom above 6; from a wider view, for example zoom 3, the camera
            // jumps instead.
            if (_map.CameraPosition.Zoom > 6)
            {
                _map.AnimateCamera(cam, this);
            }
            else
            {
                _map.MoveCamera(cam);
            }
        }

        /// <summary>
        /// Sets the markers on the mapfragment and zooms
        /// </summary>
        protected virtual void SetMarkers(bool moveCamera = true)
        {
            // moveCamera is false when a position update comes after the user moved the map, so
            // the marker is redrawn but the view stays put.
            if (!ShouldMapBeVisible || _mapFrag == null || _map == null)
            {
                LogService.Info("Map mode off, ignoring SetMarkers call");
                return;
            }

            if (CurrentPosition != null)
            {
                AddCurrentPositionMarker(CurrentPosition);
            }

            if (moveCamera && _boundsHasPoints)
            {
                MoveCameraToPosition(this._bounds.Build());
            }
        }

        /// <summary>
        /// Adds a marker for the current location of the phone itself
        /// </summary>
        private void AddCurrentPositionMarker(GeoLocation currentPosition)
        {
            // The empty title and identifier keep the device marker out of
            // MarkerToGroupIdentifier. The 0.5, 0.5 anchor centres the icon on the position
            // instead of placing its bottom centre there.
            AddMarker(currentPosition, string.Empty, string.Empty, _currentMarkerIcon, new System.Tuple<float, float>(0.5f, 0.5f));
        }

        /// <summary>
        /// Adds a marker with a custom title and icon to the map.
        /// </summary>
        protected virtual void AddMarker(GeoLocation loc, string title, string identifier, BitmapDescriptor icon = null, System.Tuple<float, float> anchor = null)
        {
            if (!ShouldMapBeVisible || _mapFrag == null || _map == null)
            {
                LogService.Info("Map mode off. Ignoring add marker call");
                return;
            }


            // A null location adds nothing and leaves the bounds unchanged.
            if (loc != null)
            {
                var options = new MarkerOptions();
                options.SetPosition(new LatLng(loc.Latitude, loc.Longitude));
                // Every added marker widens _bounds, which is only reset by ClearMarkers, as a
                // position update does before it adds its marker.
                _bounds.Include(new LatLng(loc.Latitude, loc.Longitude));
                _boundsHasPoints = true;

                if (icon != null)
                {
                    options.SetIcon(icon);
                }

                if (anchor != null)
                {
                    options.Anchor(anchor.Item1, anchor.Item2);
                }

                options.SetTitle(title);
                var tempMarker = _map.AddMarker(options);


                if (!string.IsNullOrWhiteSpace(identifier))
                {
                    // Indexer assignment, so a reused marker Id overwrites its entry instead of
                    // throwing.
                    _markerToParcelMap[tempMarker.Id] = identifier;
                }
            }
        }

        protected string ConvertAddress(ReadableAddress address)
        {
            // The pattern is handed to AddressConverter as its converter parameter, and the result
            // is turned into a string.
            var convertedValue = _addressConverter.Convert(address, typeof(string), "{0} {1}{2}, {3} {4};s,h,ha,z,c", null);
            return convertedValue.ToString();
        }

        /// <summary>
        /// Removes every marker, the Id map and the collected bounds. SetMarkers then skips camera
        /// moves until a marker is added again.
        /// </summary>
        protected void ClearMarkers()
        {
            _map?.Clear();
            _markerToParcelMap?.Clear();
            if (_bounds != null)
            {
                _bounds = new LatLngBounds.Builder();
            }
            _boundsHasPoints = false;
        }

        #region IGestureListener

        /// <summary>
        /// Gesture callbacks from the map fragment. Each only sets MapMovedByUser, which raises
        /// OnMapMovedByUser on the first gesture after a system move.
        /// </summary>
        public void OnDoubleTap()
        {
            MapMovedByUser = true;
        }

        public void OnMove()
        {
            MapMovedByUser = true;
        }

        /// <summary>
        /// Clears the user-moved flag first so SetMarkers moves the camera back over the markers.
        /// </summary>
        protected void RecenterMap()
        {
            MapMovedByUser = false;

            SetMarkers();
        }

        public void OnOffsetChanged(AppBarLayout layout, int position)
        {            
            // Pull-to-refresh works only with the app bar fully expanded at offset 0; any scroll
            // disables it.
            if(_refresher != null)
            {
                _refresher.Enabled = (position == 0);
            }

            int percentage;
            var state = DetermineState(position, _appbar.TotalScrollRange, out percentage, ViewModel.MapShouldBeVisible);

            // Scrolling is reported on every offset, but Expanded and Collapsed only when they
            // change. The stored state is updated after the call, so the hook receives both the
            // old and the new state.
            if (state == MapsViewState.Scrolling || ViewModel.MapsViewState != state)
            {
                OnAppBarStateChanged(_appbar, ViewModel.MapsViewState, state, percentage);
            }
            ViewModel.MapsViewState = state;
        }

        /// <summary>
        /// Offsets are 0 when expanded and grow negative as the bar collapses. With a range of 400:
        /// 0 gives Expanded and 100, -400 or less gives Collapsed and 0, and -100 gives round(100 *
        /// -100 / 400) = -25, negated to 25, as Scrolling. A zero range with a nonzero offset
        /// counts as Collapsed, so the division never divides by zero.
        /// </summary>
        private static MapsViewState DetermineState(int currentPosition, int totalSrollRange, out int scrollPercentage, bool mapShouldBeVisible)
        {
            // A hidden map always reports Collapsed, whatever the offset.
            if(!mapShouldBeVisible)
            {
                scrollPercentage = 0;
                return MapsViewState.Collapsed;
            }
            else if(currentPosition == 0)
            {
                scrollPercentage = 100;
                return MapsViewState.Expanded;
            }
            else if(System.Math.Abs(currentPosition) >= totalSrollRange)
            {
                scrollPercentage = 0;
                return MapsViewState.Collapsed;
            }

            scrollPercentage = (int)(System.Math.Round((100.0 * currentPosition) / totalSrollRange) * -1);
            return MapsViewState.Scrolling;
        }

        /// <summary>
        /// Hook for subclasses, called from OnOffsetChanged and from the ShouldMapBeVisible setter.
        /// </summary>
        public virtual void OnAppBarStateChanged(AppBarLayout appbarLayout, MapsViewState originalState, MapsViewState newState, int scrollState)
        {
        }

        /// <summary>
        /// Animates the top and bottom application bar based on state
        /// </summary>
        protected void AnimateErrorBar(MapsViewState originalState, MapsViewState newState, int scrollState)
        {
            // Both bars must exist; if either is missing, the method logs and changes nothing.
            if (_bottomBar == null)
            {
                LogService.Error("Bottom Error Bar could not be found.");
                return;
            }
            if (_topBar == null)
            {
                LogService.Error("Top Error Bar could not be found.");
                return;
            }

            // With the map hidden, the bottom bar is only restored to its recorded height if it
            // had been shrunk.
            if (!ViewModel.MapShouldBeVisible)
            {
                SetOrUpdateOriginalHeight(_bottomBar);

                if (_originalHeight.HasValue && _bottomBar.Height < _originalHeight.Value)
                {
                    _bottomBar.SetHeight(_originalHeight.Value);
                }
                return;
            }

            // Leaving Expanded records the bars' height before the bottom bar is collapsed to 0
            // further down.
            if (originalState == MapsViewState.Expanded && newState == MapsViewState.Scrolling)
            {
                SetOrUpdateOriginalHeight(_topBar);
                SetOrUpdateOriginalHeight(_bottomBar);
            }

            // Collapsed restores the bottom bar to its full recorded height.
            if (newState == MapsViewState.Collapsed)
            {
                if (_originalHeight != null && _originalHeight > 0) // changes when window is cropped by android 
                {
                    _bottomBar.SetHeight(_originalHeight.Value);
                }

            }

            if (originalState == MapsViewState.Expanded && newState == MapsViewState.Scrolling)
            {
                _bottomBar.SetHeight(0);
            }

            // While scrolling, the bottom bar follows scrollState: a recorded height of 60 at 25
            // becomes 60 * 25 / 100 = 15 pixels, using integer division.
            if (originalState == MapsViewState.Scrolling && newState == MapsViewState.Scrolling && _originalHeight != null)
            {
                if (_originalHeight > 0)
                {
                    _bottomBar.SetHeight((_originalHeight.Value * scrollState) / 100);
                }
            }
        }


        /// <summary>
        /// Records a height only while none is stored or the stored one is 0, and only from a view
        /// measured above 0. The top bar is checked first, so its height is kept when both are
        /// measured.
        /// </summary>
        private void SetOrUpdateOriginalHeight(TextView textViewToUse)
        {
            if (textViewToUse.Height > 0 && _originalHeight == null)
            {
                _originalHeight = textViewToUse.Height;
            }
            else if (textViewToUse.Height > 0 && _originalHeight.HasValue && _originalHeight == 0)
            {
                _originalHeight = textViewToUse.Height;
            }
        }

        /// <summary>
        /// One height shared by both bars; null until a bar has been measured with a positive
        /// height.
        /// </summary>
        private int? _originalHeight = null;
        private string _recalculatingMessage = null;
        private GeoLocation _currentPosition = null;
        private bool _shouldMapBeVisible;

        /// <summary>
        /// Forces a full garbage collection whenever Android reports low memory, and logs this at
        /// error level.
        /// </summary>
        public override void OnLowMemory()
        {
            base.OnLowMemory();
            LogService.Error("Kicking off explicit GC to make sure we do not get OOM errors.");
            System.GC.Collect();
        }

        public string RecalculatingMessage
        {
            get => _recalculatingMessage;
            set
            {
                // Setting the same message twice shows it only once.
                if (_recalculatingMessage == value)
                {
                    return;
                }

                _recalculatingMessage = value;

                // Null or empty clears the message without showing anything.
                if (!string.IsNullOrEmpty(RecalculatingMessage))
                {
                    var toastCfg = new ToastConfig(RecalculatingMessage);

                    View progressBar = null;

                    var contentViewGrp = this.Window.DecorView.FindViewById(Android.Resource.Id.Content);

                    // The view model picks a duration for each message. For -1 the snackbar gets
                    // -2 as its duration and a progress bar beside the text.
                    var messageSpecificDurationInMillis = ViewModel.GetRecalculatingTime(RecalculatingMessage);

                    if (messageSpecificDurationInMillis != -1)
                    {
                        toastCfg.SetDuration(messageSpecificDurationInMillis);
                    }
                    else
                    {
                        toastCfg.SetDuration(-2);
                        progressBar = new Android.Widget.ProgressBar(contentViewGrp.Context);
                    }

                    // Shown on the window's content view.
                    UIHelper.ShowSnackbar(contentViewGrp, toastCfg, progressBar);
                }
            }
        }

        /// <summary>
        /// Updates the map to include your current position
        /// </summary>
        public GeoLocation CurrentPosition
        {
            get
            {
                return _currentPosition;
            }
            set
            {
                _currentPosition = value;
                // Each new position replaces the device marker, and the bounds, with its own, and
                // moves the camera only when the user has not moved the map.
                ClearMarkers();
                this.SetMarkers(!this.MapMovedByUser);
            }
        }

        /// <summary>
        /// Set to false to hide the map
        /// </summary>
        public bool ShouldMapBeVisible
        {
            get
            {
                return _shouldMapBeVisible;
            }
            set
            {
                // Reports 100 for Expanded and 0 for Collapsed, matching DetermineState's end
                // values, and stores the state on the view model before the fragment is shown or
                // hidden.
                _shouldMapBeVisible = value;

                var mapState = value ? MapsViewState.Expanded : MapsViewState.Collapsed;
                OnAppBarStateChanged(_appbar, ViewModel.MapsViewState, mapState, mapState == MapsViewState.Expanded ? 100 : 0);
                ViewModel.MapsViewState = mapState;

                if (value)
                {
                    LogService.Info("Map set to visible, setting up");
                    // Each true assignment shows the fragment and requests the map again, so
                    // OnMapReady runs again.
                    this.FragmentManager.BeginTransaction().SetTransition(Android.App.FragmentTransit.FragmentOpen).Show(_mapFrag).Commit();
                    MapsSetup();
                }
                else
                {
                    LogService.Info("Map set to invisible, hiding..");
                    this.FragmentManager.BeginTransaction().SetTransition(Android.App.FragmentTransit.FragmentClose).Hide(_mapFrag).Commit();
                }

            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            // Forwards only to the permissions plugin; the base override is not called here.
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Returning true consumes every marker tap, so Google Maps neither centres on the marker
        /// nor opens its info window. Subclasses override this to react to taps.
        /// </summary>
        public virtual bool OnMarkerClick(Marker marker)
        {
            return true;
        }



        #endregion
    }
}
