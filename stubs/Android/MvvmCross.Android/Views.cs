// Stand-in for MvvmCross's Android views: MvxActivity, MvxAppCompatActivity and MvxFragment with their
// typed forms (the view model the presenter handed over, the data context the bindings read, and the
// view model's ViewAppeared), and MvxSplashScreenActivity, which runs the setup and then the app start.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    public interface IMvxAndroidView : IMvxAndroidBindingContextOwner
    {
        IMvxViewModel ViewModel { get; set; }
    }

    /// <summary>
    /// Unlike MvvmCross, whose MvxActivity builds on a plain Activity, this one derives from
    /// AppCompatActivity. So the typed MvxAppCompatActivity below, and every subclass, gets the
    /// AppCompat base through this class.
    /// </summary>
    public class MvxActivity : AppCompatActivity, IMvxAndroidView
    {
        private readonly MvxBindingContext _bindingContext = new MvxBindingContext();
        private IMvxViewModel _viewModel;

        public MvxActivity()
        {
        }

        protected MvxActivity(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IMvxBindingContext BindingContext => _bindingContext;

        public object DataContext
        {
            get => _bindingContext.DataContext;
            set => _bindingContext.DataContext = value;
        }

        public IMvxViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                DataContext = value;
            }
        }

        /// <summary>The view model the presenter put in the intent, before the subclass builds its screen.</summary>
        protected override void OnCreate(Bundle bundle)
        {
            ViewModel ??= MvxAndroidViewPresenter.TakeViewModel(Intent);
            base.OnCreate(bundle);
        }

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _bindingContext.ClearAllBindings();
        }

        public override void SetContentView(int layoutResID) => SetContentView(this.BindingInflate(layoutResID, null));
    }

    public class MvxActivity<TViewModel> : MvxActivity where TViewModel : class, IMvxViewModel
    {
        public MvxActivity()
        {
        }

        protected MvxActivity(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    /// <summary>
    /// The launcher: shows its layout (if given), runs the setup and then the app start, which
    /// navigates to the first view model.
    /// </summary>
    public class MvxSplashScreenActivity : MvxActivity
    {
        private readonly int _resourceId;

        public MvxSplashScreenActivity(int resourceId = 0)
        {
            _resourceId = resourceId;
        }

        protected override void OnCreate(Bundle bundle)
        {
            // Setup runs to the end here, on the UI thread, before the layout is shown.
            // MvvmCross's splash screen instead initializes in the background and starts the app
            // once it is told that initialization has finished.
            var setup = MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext);
            setup.EnsureInitialized();
            base.OnCreate(bundle);
            if (_resourceId != 0)
                SetContentView(_resourceId);
        }

        protected override void OnResume()
        {
            base.OnResume();
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).Setup.StartApp();
        }
    }
}

namespace MvvmCross.Platforms.Android.Views.Fragments
{
    using AndroidX.Fragment.App;

    public interface IMvxFragmentView : IMvxAndroidView
    {
    }

    public class MvxFragment : Fragment, IMvxFragmentView
    {
        private readonly MvxBindingContext _bindingContext = new MvxBindingContext();
        private IMvxViewModel _viewModel;

        public IMvxBindingContext BindingContext => _bindingContext;

        public object DataContext
        {
            get => _bindingContext.DataContext;
            set => _bindingContext.DataContext = value;
        }

        public IMvxViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                DataContext = value;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            _bindingContext.ClearAllBindings();
        }
    }

    public class MvxFragment<TViewModel> : MvxFragment where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }
}

namespace MvvmCross.DroidX
{
    /// <summary>MvvmCross.DroidX's activity names the same Mvx activity here.</summary>
    public class MvxAppCompatActivity<TViewModel> : MvvmCross.Platforms.Android.Views.MvxActivity<TViewModel> where TViewModel : class, IMvxViewModel
    {
        public MvxAppCompatActivity()
        {
        }

        protected MvxAppCompatActivity(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
