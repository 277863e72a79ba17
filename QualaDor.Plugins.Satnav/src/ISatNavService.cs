/*
 * Declares satnav navigation by coordinates or address, plus Google overloads that also take a
 * NavigationMode from the core models.
 */
using Evrinor.Core.Models;

namespace QualaDor.Plugins.Satnav
{
    public interface ISatNavService
    {
        void Navigate(double latitude, double longitude, string description);
        void Navigate(string address);
        void NavigateWithGoogle(double latitude, double longitude, NavigationMode mode);
        void NavigateWithGoogle(string address, NavigationMode mode);
    }
}
