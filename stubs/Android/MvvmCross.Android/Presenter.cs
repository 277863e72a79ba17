// Stand-in for MvvmCross's Android view presenter and its presentation attributes: a view model is
// shown by the view (activity or fragment) whose presentation attribute is for it; an activity is
// started with the view model handed over through its intent, a fragment goes into its host
// activity's content frame. A view model that no view is for has still run through navigation; the
// presenter says so on the console.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    public abstract class MvxBasePresentationAttribute : Attribute
    {
        /// <summary>The view model the view shows; by default the view's own view-model type.</summary>
        public Type ViewModelType { get; set; }

        public Type ViewType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class MvxActivityPresentationAttribute : MvxBasePresentationAttribute
    {
    }

    /// <summary>
    /// A fragment shown in the activity of ActivityHostViewModelType, in its FragmentContentId
    /// view group; several attributes give several hosts.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxFragmentPresentationAttribute : MvxBasePresentationAttribute
    {
        public MvxFragmentPresentationAttribute()
        {
        }

        public MvxFragmentPresentationAttribute(Type activityHostViewModelType = null, int fragmentContentId = 0, bool addToBackStack = false)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId;
            AddToBackStack = addToBackStack;
        }

        public Type ActivityHostViewModelType { get; set; }

        public int FragmentContentId { get; set; }

        public bool AddToBackStack { get; set; }
    }
}

namespace MvvmCross.Platforms.Android.Presenters
{
    public interface IMvxAndroidViewPresenter : IMvxViewPresenter
    {
    }

    public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        private const string ViewModelKey = "MvxViewModelRequestKey";
        private static readonly ConcurrentDictionary<string, IMvxViewModel> Handed = new ConcurrentDictionary<string, IMvxViewModel>();

        private readonly List<Assembly> _androidViewAssemblies;
        private Dictionary<Type, (Type View, MvxBasePresentationAttribute Attribute)> _views;

        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
        {
            _androidViewAssemblies = androidViewAssemblies.Distinct().ToList();
        }

        protected Activity CurrentActivity => Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        /// <summary>The view model a presenter put in the intent, taken once.</summary>
        public static IMvxViewModel TakeViewModel(Intent intent)
        {
            var key = intent?.GetStringExtra(ViewModelKey);
            return key != null && Handed.TryRemove(key, out var viewModel) ? viewModel : null;
        }

        public virtual Task<bool> Show(MvxViewModelRequest request)
        {
            if (!Views.TryGetValue(request.ViewModelType, out var view))
            {
                Console.WriteLine($"[mvx] {request.ViewModelType.FullName} is shown with no view");
                return Task.FromResult(true);
            }

            return view.Attribute switch
            {
                MvxFragmentPresentationAttribute fragment => ShowFragment(view.View, fragment, request),
                MvxActivityPresentationAttribute activity => ShowActivity(view.View, activity, request),
                _ => Task.FromResult(false)
            };
        }

        public virtual Task<bool> ChangePresentation(MvxPresentationHint hint) => Task.FromResult(false);

        /// <summary>Finishes the activity of the view model, or pops its fragment.</summary>
        public virtual Task<bool> Close(IMvxViewModel viewModel)
        {
            var activity = CurrentActivity;
            if (activity is IMvxAndroidView view && view.ViewModel == viewModel)
            {
                activity.Finish();
                return Task.FromResult(true);
            }

            if (activity is FragmentActivity fragmentActivity)
            {
                var manager = fragmentActivity.SupportFragmentManager;
                var fragment = manager.Fragments.OfType<IMvxFragmentView>().FirstOrDefault(f => f.ViewModel == viewModel) as Fragment;
                if (fragment != null)
                {
                    var ft = manager.BeginTransaction();
                    if (manager.BackStackEntryCount > 0)
                        manager.PopBackStackImmediate();
                    else
                        ft.Remove(fragment);
                    OnFragmentPopped(ft, fragment, Views.TryGetValue(viewModel.GetType(), out var found) ? found.Attribute as MvxFragmentPresentationAttribute : null);
                    ft.CommitNow();
                    return Task.FromResult(true);
                }
            }

            return Task.FromResult(false);
        }

        protected virtual Task<bool> ShowActivity(Type view, MvxActivityPresentationAttribute attribute, MvxViewModelRequest request)
        {
            ShowIntent(CreateIntentForRequest(request), null);
            return Task.FromResult(true);
        }

        /// <summary>An intent for the request's view, carrying its view model.</summary>
        protected Intent CreateIntentForRequest(MvxViewModelRequest request)
        {
            var viewType = Views.TryGetValue(request.ViewModelType, out var view) ? view.View : throw new InvalidOperationException($"No view for {request.ViewModelType.FullName}");
            var intent = new Intent(global::Android.App.Application.Context, viewType);
            if (request is MvxViewModelInstanceRequest instance)
            {
                var key = Guid.NewGuid().ToString("N");
                Handed[key] = instance.ViewModelInstance;
                intent.PutExtra(ViewModelKey, key);
            }

            return intent;
        }

        protected void ShowIntent(Intent intent, Bundle bundle)
        {
            var context = (Context)CurrentActivity ?? global::Android.App.Application.Context;
            context.StartActivity(intent);
        }

        /// <summary>
        /// The fragment replaces what its host's content frame shows. When the host activity is not
        /// on top, its view model is made and shown first, and the fragment waits for it on the
        /// main loop.
        /// </summary>
        protected virtual async Task<bool> ShowFragment(Type view, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            if (FindHost(attribute) == null && attribute.ActivityHostViewModelType != null)
            {
                var hostRequest = MvxViewModelRequest.GetDefaultRequest(attribute.ActivityHostViewModelType);
                var locator = Mvx.TryResolve(out IMvxViewModelLocatorCollection locators) ? locators.FindViewModelLocator(hostRequest) : new MvxDefaultViewModelLocator();
                var hostViewModel = await locator.Load(attribute.ActivityHostViewModelType, null, null);
                await Show(new MvxViewModelInstanceRequest(hostViewModel));
            }

            var done = new TaskCompletionSource<bool>();
            void Attempt(int tries)
            {
                var host = FindHost(attribute);
                if (host == null)
                {
                    if (tries == 0)
                    {
                        Console.WriteLine($"[mvx] no host activity for {view.FullName}");
                        done.TrySetResult(false);
                        return;
                    }

                    new Handler(Looper.MainLooper).PostDelayed(() => Attempt(tries - 1), 10);
                    return;
                }

                var fragment = (MvxFragment)Activator.CreateInstance(view);
                fragment.ViewModel = (request as MvxViewModelInstanceRequest)?.ViewModelInstance;
                var manager = host.SupportFragmentManager;
                var ft = manager.BeginTransaction();
                var current = manager.FindFragmentById(attribute.FragmentContentId);
                if (current != null)
                    ft.Remove(current);
                ft.Add(attribute.FragmentContentId, fragment, view.Name);
                if (attribute.AddToBackStack)
                    ft.AddToBackStack(view.Name);
                ft.CommitNow();
                done.TrySetResult(true);
            }

            new Handler(Looper.MainLooper).Post(() => Attempt(500));
            return await done.Task;
        }

        /// <summary>The top activity when it hosts the attribute's fragments and has their frame.</summary>
        private FragmentActivity FindHost(MvxFragmentPresentationAttribute attribute)
        {
            var host = CurrentActivity as FragmentActivity;
            var hosts = host is IMvxAndroidView hostView && (attribute.ActivityHostViewModelType == null || attribute.ActivityHostViewModelType.IsInstanceOfType(hostView.ViewModel));
            return hosts && host.FindViewById(attribute.FragmentContentId) != null ? host : null;
        }

        protected virtual void OnFragmentPopped(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute)
        {
        }

        /// <summary>
        /// The views of the view assemblies by the view model they show: an Mvx activity or
        /// fragment with a presentation attribute, or an Mvx activity without one.
        /// </summary>
        private Dictionary<Type, (Type View, MvxBasePresentationAttribute Attribute)> Views => _views ??= FindViews();

        private Dictionary<Type, (Type View, MvxBasePresentationAttribute Attribute)> FindViews()
        {
            var views = new Dictionary<Type, (Type, MvxBasePresentationAttribute)>();
            foreach (var type in _androidViewAssemblies.SelectMany(SafeTypes).Where(t => typeof(IMvxAndroidView).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters))
            {
                var attribute = (MvxBasePresentationAttribute)type.GetCustomAttributes<MvxFragmentPresentationAttribute>(false).FirstOrDefault()
                                ?? type.GetCustomAttribute<MvxActivityPresentationAttribute>(false)
                                ?? (typeof(Activity).IsAssignableFrom(type) ? new MvxActivityPresentationAttribute() : null);
                var viewModelType = attribute?.ViewModelType ?? ViewModelTypeOf(type);
                if (attribute != null && viewModelType != null)
                    views.TryAdd(viewModelType, (type, attribute));
            }

            return views;
        }

        /// <summary>The TViewModel of the view's MvxActivity&lt;T&gt; or MvxFragment&lt;T&gt; base.</summary>
        private static Type ViewModelTypeOf(Type view)
        {
            for (var type = view; type != null; type = type.BaseType)
            {
                if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(MvxActivity<>) || type.GetGenericTypeDefinition() == typeof(MvxFragment<>)))
                    return type.GetGenericArguments()[0];
            }

            return null;
        }

        private static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
