// Stand-in for AndroidX Core (ContextCompat, ActivityCompat, ResourcesCompat, ViewCompat,
// NotificationCompat, TaskStackBuilder) and AndroidX Transitions: the compat helpers read the app's
// resources and hold every permission; notifications are built for the console; transitions change
// nothing but what the app changes itself.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id, context.Theme);

        public static ColorStateList GetColorStateList(Context context, int id) => context.Resources.GetColorStateList(id, context.Theme);

        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id, context.Theme);

        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
    }
}

namespace AndroidX.Core.Content.Resources
{
    public static class ResourcesCompat
    {
        /// <summary>
        /// The id is ignored and a default Typeface is returned, where the library loads that font
        /// resource.
        /// </summary>
        public static Typeface GetFont(Context context, int id) => new Typeface();
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) =>
            activity.RequestPermissions(permissions, requestCode);
    }

    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            private string _title;
            private string _text;

            /// <summary>
            /// The context and channelId are ignored, where the library posts the notification on
            /// that channel.
            /// </summary>
            public Builder(Context context, string channelId)
            {
            }

            public Builder SetContentTitle(string title)
            {
                _title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _text = text;
                return this;
            }

            /// <summary>
            /// The icon, intent, ongoing flag, priority, style and actions are dropped here; only
            /// title and text reach Build.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetContentIntent(PendingIntent intent) => this;

            public Builder SetOngoing(bool ongoing) => this;

            public Builder SetPriority(int priority) => this;

            public Builder SetStyle(Style style) => this;

            public Builder AddAction(int icon, string title, PendingIntent intent) => this;

            public Notification Build() => new Notification(_title, _text);
        }

        public abstract class Style : Java.Lang.Object
        {
        }

        public class BigTextStyle : Style
        {
            public BigTextStyle BigText(string cs) => this;
        }
    }

    public class TaskStackBuilder : Java.Lang.Object
    {
        private readonly Context _context;
        private readonly List<Intent> _intents = new List<Intent>();

        private TaskStackBuilder(Context context)
        {
            _context = context;
        }

        public static TaskStackBuilder Create(Context context) => new TaskStackBuilder(context);

        public TaskStackBuilder AddNextIntentWithParentStack(Intent nextIntent)
        {
            _intents.Add(nextIntent);
            return this;
        }

        public void StartActivities()
        {
            foreach (var intent in _intents)
            {
                _context.StartActivity(intent);
            }
        }

        /// <summary>
        /// Only the last added intent is used, where the library's pending intent starts the whole
        /// stack.
        /// </summary>
        public PendingIntent GetPendingIntent(int requestCode, int flags) =>
            PendingIntent.GetActivity(_context, requestCode, _intents.LastOrDefault(), (PendingIntentFlags) flags);
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        private readonly NotificationManager _manager;

        private NotificationManagerCompat(NotificationManager manager)
        {
            _manager = manager;
        }

        public static NotificationManagerCompat From(Context context) =>
            new NotificationManagerCompat((NotificationManager) context.GetSystemService(Context.NotificationService));

        public void Notify(int id, Notification notification) => _manager.Notify(id, notification);

        public void Cancel(int id) => _manager.Cancel(id);
    }

    /// <summary>
    /// Up navigation: an activity with no declared parent has no parent intent, and going up closes it.
    /// </summary>
    public static class NavUtils
    {
        public static Intent GetParentActivityIntent(Android.App.Activity sourceActivity) => null;

        public static bool ShouldUpRecreateTask(Android.App.Activity sourceActivity, Intent targetIntent) => false;

        public static void NavigateUpTo(Android.App.Activity sourceActivity, Intent upIntent) => sourceActivity.Finish();
    }
}

namespace AndroidX.Core.View
{
    public static class ViewCompat
    {
        public static void SetTransitionName(Android.Views.View view, string transitionName) => view.TransitionName = transitionName;
    }
}

namespace AndroidX.Transitions
{
    public abstract class Transition : Java.Lang.Object
    {
        private readonly List<Android.Views.View> _targets = new List<Android.Views.View>();

        protected Transition()
        {
        }

        public long Duration { get; private set; }

        public virtual Transition SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public virtual Transition AddTarget(Android.Views.View target)
        {
            _targets.Add(target);
            return this;
        }
    }

    public class Visibility : Transition
    {
    }

    public class Slide : Visibility
    {
        public Slide(int slideEdge)
        {
            SlideEdge = slideEdge;
        }

        public int SlideEdge { get; }
    }

    public class Fade : Visibility
    {
        public const int In = 1;
        public const int Out = 2;

        public Fade()
        {
        }

        /// <summary>
        /// The fading mode is ignored here.
        /// </summary>
        public Fade(int fadingMode)
        {
        }
    }

    public class TransitionSet : Transition
    {
        private readonly List<Transition> _transitions = new List<Transition>();

        public TransitionSet AddTransition(Transition transition)
        {
            _transitions.Add(transition);
            return this;
        }
    }

    public static class TransitionManager
    {
        /// <summary>
        /// Does nothing here, so no change is animated; the library animates the scene root's next
        /// layout change with the transition.
        /// </summary>
        public static void BeginDelayedTransition(ViewGroup sceneRoot, Transition transition)
        {
        }
    }
}
