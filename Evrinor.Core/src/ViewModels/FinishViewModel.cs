/*
 * Shows the end of a route. Prepare sets the title from the route description and gives the
 * address, coordinates and vehicle type to the end-location navigation helper. The screen exposes
 * that helper's NavigateToEndAddress command as NavigateToAddress. FinishCommand calls Stop and
 * then navigates to AvailableRoutesViewModel with the ClearStack navigation mode.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Evrinor.Core.Factories;
using Evrinor.Core.Helpers;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Models;
using Evrinor.Core.ViewModels.InitParams;
using System.Windows.Input;

using MvvmCross;

namespace Evrinor.Core.ViewModels
{
    public class FinishViewModel : BaseMapsViewModel, IMvxViewModel<FinishViewModelInitParams>
    {
        private IEndLocationNavigationHelper _navigationHelper;
        private ICommand _finishCommand;

        public IEndLocationNavigationHelper NavigationHelper
        {
            get { return _navigationHelper ?? (_navigationHelper = Mvx.Resolve<IEndLocationNavigationHelper>()); }
        }

        public override ICommand NavigateToAddress
        {
            get { return NavigationHelper.NavigateToEndAddress; }
        }

        public ICommand FinishCommand
        {
            // The command is created once and cached, so every binding reads the same instance.
            get { return _finishCommand ?? (_finishCommand = new MvxCommand(Finish)); }
        }

        public void Prepare(FinishViewModelInitParams initParams)
        {
            Title = initParams.RouteDescription;
            NavigationHelper.Init(initParams.ReadableAddress, initParams.Latitude, initParams.Longitude, initParams.VehicleType);
        }

        private void Finish()
        {
            Stop();
            // Passes the same ClearStack bundle that LogOutUser sends with the starting view
            // model, but here the target is AvailableRoutesViewModel.
            ShowViewModel(typeof(AvailableRoutesViewModel), new MvxBundle(new System.Collections.Generic.Dictionary<string, string> { { "NavigationMode", "ClearStack" } }));
        }
    }
}
