/*
 * Opens and closes a menu view with its overlay inside a root layout.
 */
using Android.Views;

namespace Courier.Droid.Services.Interfaces
{
    public interface IMenuService
    {
        void OpenMenu(View menu, View overlay, ViewGroup root);
        void CloseMenu(View menu, View overlay, ViewGroup root);
    }
}
