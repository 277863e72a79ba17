/*
 * Customizes MvvmCross navigation on Android. A "NavigationMode" presentation value of
 * "ClearStack" makes an activity request relaunch as the root of a fresh task, and makes a
 * fragment request empty the fragment back stack instead of showing the fragment. A go-back hint
 * performs Android "up" navigation to the parent activity, and a close-fragment-host hint finishes
 * the top activity. Each call looks up the current top activity from the container, and fragment
 * work requires that activity to be a FragmentActivity.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using AndroidX.Fragment.App;
using Android.OS;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using AndroidX.Core.App;
using Android.App;
using Android.Content;
using Android.Runtime;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using TaskStackBuilder = Android.App.TaskStackBuilder;
using System.IO;
using Android.Content.PM;
using MvvmCross.Exceptions;
using AndroidX.Activity;
using Evrinor.Core;

namespace Evrinor.Ui.Droid.Cloud
{
    public class MvxEvrinorAndroidViewPresenter : MvxAndroidViewPresenter
    {
        public MvxEvrinorAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies) : base(androidViewAssemblies)
        {
        }

        protected override async Task<bool> ShowActivity(Type view, MvxActivityPresentationAttribute attribute, MvxViewModelRequest request)
        {
            // PresentationValues must be non-null and contain the key, and the value must equal
            // "ClearStack" exactly; any other value falls through to the standard presenter.
            if (request.PresentationValues != null && request.PresentationValues.ContainsKey("NavigationMode") && request.PresentationValues["NavigationMode"] == "ClearStack")
            {
                var intent = CreateIntentForRequest(request);
                // NewTask together with ClearTask removes every existing activity in the task, so
                // the new activity becomes its only entry and Back leaves the app.
                intent.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                ShowIntent(intent, Bundle.Empty);
                return true;
            }

            return await base.ShowActivity(view, attribute, request);
        }

        protected override async Task<bool> ShowFragment(Type view, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            if (request.PresentationValues != null && request.PresentationValues.ContainsKey("NavigationMode") && request.PresentationValues["NavigationMode"] == "ClearStack")
            {
                // A null name with the inclusive flag pops every back stack entry at once. The
                // result is whatever the pop reports, so an already empty stack gives false, and
                // the requested fragment is not shown on this path.
                bool popped = GetActualSupportFragmentManager().PopBackStackImmediate(null, FragmentManager.PopBackStackInclusive);
                return popped;
            }

            return await base.ShowFragment(view, attribute, request);
        }

        /// <summary>
        /// Resolves the top activity at each call rather than caching it, so the manager belongs to
        /// whichever activity is in front now.
        /// </summary>
        protected FragmentManager GetActualSupportFragmentManager()
        {
            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            if (!(activity is FragmentActivity))
                throw new InvalidOperationException(String.Format("You are trying to close ViewModel associated with Fragment when currently top Activity ({0} does not inhherit FragmentActivity!", activity.GetType()));

            return ((FragmentActivity)activity).SupportFragmentManager;
        }

        public async override Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            if (hint is MvxGoBackPresentationHint)
            {
                var top = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
                // The parent comes from the activity's declared parent. ShouldUpRecreateTask is
                // true when that parent is not in the current task, as when the screen was opened
                // from outside the app, so a synthetic back stack is built instead.
                var parentIntent = NavUtils.GetParentActivityIntent(top);
                if (NavUtils.ShouldUpRecreateTask(top, parentIntent))
                {
                    TaskStackBuilder.Create(top).AddNextIntentWithParentStack(parentIntent).StartActivities();
                }
                else
                {
                    NavUtils.NavigateUpTo(top, parentIntent);
                }

                // Returns true on both up-navigation branches, so the base presenter never handles
                // go-back hints.
                return true;
            }
            else if (hint is MvxCloseFragmentHostPresentationHint)
            {
                // Finishes the whole hosting activity, which closes every fragment it holds.
                Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity.Finish();
                return true;
            }

            return await base.ChangePresentation(hint);
        }

        /// <summary>
        /// Runs the base handling first in both branches. When the pop has left no back stack
        /// entries, the hosting activity is then finished as well.
        /// </summary>
        protected override void OnFragmentPopped(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute)
        {
            // dirty fix for mvx behaviour, when currently shown fragment is defined in presention attribute as root fragment.
            if (GetActualSupportFragmentManager().BackStackEntryCount == 0)
            {
                base.OnFragmentPopped(ft, fragment, attribute);

                Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity.Finish();
                return;
            }

            base.OnFragmentPopped(ft, fragment, attribute);


        }

    }
}
