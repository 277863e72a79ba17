/*
 * Typed entry points for moving between app screens with the AndroidX NavController. Each public
 * method turns its args object into a Bundle through the matching ToBundle extension and passes
 * the destination resource id to one of three private Navigate overloads, which differ only in
 * whether a bundle and transition extras are passed. All three swallow IllegalArgumentException,
 * so a navigation the controller rejects, such as a destination id it cannot reach from the
 * current one, is dropped without any error; other exceptions still propagate to the caller.
 */
using AndroidX.Navigation;
using AndroidX.Navigation.Fragment;
using Courier.Models.Navigation;
using Java.Lang;

namespace Courier.Droid.Services.Navigation
{
    public static class NavigationExtensions
    {
        public static void NavigateToRoutePreparation(this NavController navController, RoutePreparationArgs routePreparationArgs)
        {
            Navigate(navController, Resource.Id.nav_route_preparation, routePreparationArgs.ToBundle());
        }

        public static void NavigateToStops(this NavController navController, StopsArgs stopsArgs)
        {
            Navigate(navController, Resource.Id.nav_stops, stopsArgs.ToBundle());
        }

        public static void NavigateToRouteItemDetails(this NavController navController, RouteItemDetailsArgs routeItemDetailsArgs)
        {
            Navigate(navController, Resource.Id.nav_routeItemDetails, routeItemDetailsArgs.ToBundle());
        }

        /// <summary>
        /// There are no arguments here, so the bundle-less overload is used.
        /// </summary>
        public static void NavigateToAvailableRoutes(this NavController navController)
        {
            Navigate(navController, Resource.Id.nav_availableRoutes);
        }

        /// <summary>
        /// FragmentNavigator.Extras carries shared elements for the transition into the arrival
        /// screen.
        /// </summary>
        public static void NavigateToArrival(this NavController navController, ArrivalArgs arrivalArgs, FragmentNavigator.Extras extras)
        {
            // Grouped arrivals go to a separate destination; both destinations receive the same
            // bundle and extras.
            Navigate(navController, arrivalArgs.Grouped ? Resource.Id.nav_grouped_arrival : Resource.Id.nav_arrival, arrivalArgs.ToBundle(), extras);
        }

        public static void NavigateToSurvey(this NavController navController, SurveyArgs surveyArgs)
        {
            Navigate(navController, Resource.Id.nav_survey, surveyArgs.ToBundle());
        }

        public static void NavigateToSynchronization(this NavController navController, SynchronisationArgs synchronisationArgs)
        {
            Navigate(navController, Resource.Id.nav_synchronization, synchronisationArgs.ToBundle());
        }

        public static void NavigateToRouteFinish(this NavController navController, RouteFinishArgs routeFinishArgs)
        {
            Navigate(navController, Resource.Id.nav_route_finish, routeFinishArgs.ToBundle());
        }

        public static void NavigateToScanning(this NavController navController, ScanningArgs scanningArgs)
        {
            Navigate(navController, Resource.Id.nav_scanning, scanningArgs.ToBundle());
        }

        public static void NavigateToCamera(this NavController navController, CameraArgs cameraArgs)
        {
            Navigate(navController, Resource.Id.nav_camera, cameraArgs.ToBundle());
        }

        private static void Navigate(NavController navController, int id)
        {
            try
            {
                navController.Navigate(id);
            }
            catch (IllegalArgumentException)
            {
                // Swallow
            }
        }

        private static void Navigate(NavController navController, int id, Android.OS.Bundle bundle)
        {
            try
            {
                navController.Navigate(id, bundle);
            }
            catch (IllegalArgumentException)
            {
                // Swallow
            }
        }

        private static void Navigate(NavController navController, int id, Android.OS.Bundle bundle, FragmentNavigator.Extras extras)
        {
            try
            {
                // Casting null to NavOptions selects the overload that also takes navigator
                // extras; no options are applied.
                navController.Navigate(id, bundle, (NavOptions) null, extras);
            }
            catch (IllegalArgumentException)
            {
                // Swallow
            }
        }
    }
}
