/*
 * Starts a navigation intent for the given URI string.
 */
namespace Evrinor.Core.Interfaces
{
    public interface IUriNavigator
    {
        void StartNavigationIntentForUri(string uriToOpen);
    }
}
