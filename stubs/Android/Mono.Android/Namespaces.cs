// Stand-in for Mono.Android namespaces that the apps import without calling anything in them, and for
// types they only name (an alias, a typeof): each namespace holds a placeholder so the imports resolve.
namespace Android.Icu.Text
{
    public abstract class NumberFormat : Java.Lang.Object
    {
    }
}

namespace Android.Text.Method
{
    internal static class Placeholder
    {
    }
}

namespace Android.Transitions
{
    internal static class Placeholder
    {
    }
}

namespace Android.Telephony
{
    internal static class Placeholder
    {
    }
}

namespace Android.Preferences
{
    internal static class Placeholder
    {
    }
}
