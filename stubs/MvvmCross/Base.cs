// Stand-in for MvvmCross's small shared types: MvxException, the MvxLogLevel levels, the
// main-thread dispatcher seam (a host registers one; without it main-thread work runs on the
// calling thread) and the MvvmCross.WeakSubscription namespace.
using System;

namespace MvvmCross.Exceptions
{
    public class MvxException : Exception
    {
        public MvxException(string message) : base(message)
        {
        }
    }
}

namespace MvvmCross.Logging
{
    public enum MvxLogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}

namespace MvvmCross.Base
{
    /// <summary>
    /// Runs an action on the UI thread. A platform host registers its own implementation in the
    /// IoC; the messenger uses it for SubscribeOnMainThread.
    /// </summary>
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action);
    }
}

namespace MvvmCross.WeakSubscription
{
    /// <summary>
    /// The Android views import this namespace but call nothing from it; this type only makes the
    /// namespace exist.
    /// </summary>
    public static class MvxWeakSubscriptionNamespace
    {
    }
}
