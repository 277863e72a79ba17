/*
 * Navigation arguments for the stop address screen. A null or empty StopID makes that screen add a
 * new address instead of editing one.
 */
namespace Evrinor.Core.ViewModels
{
    public class AddOrEditStopInformationInitArguments
    {
        public string StopID { get; set; }

        public string RouteName { get; set; }
        public string RouteCode { get; set; }
        public ulong RouteDateCode { get; set; }

        public string StartEndLocationType { get; set; }
    }
}
