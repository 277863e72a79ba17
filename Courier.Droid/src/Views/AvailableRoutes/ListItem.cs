/*
 * Defines three integer constants that name row kinds: first header, header and item.
 */
using Courier.ViewModels;
using ReactiveUI;

namespace Courier.Droid.Views.AvailableRoutes
{
    public class ListItem : ReactiveObject
    {
        public const int TypeFirstHeader = 0;
        public const int TypeHeader = 1;
        public const int TypeItem = 2;
    }
}
