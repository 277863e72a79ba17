/*
 * Holds the string key NavigationMode as a shared public constant.
 */
namespace Evrinor.Core.Models.Navigation
{
    public static class PresentationValue
    {
        public const string NavigationMode = "NavigationMode";
    }
}
