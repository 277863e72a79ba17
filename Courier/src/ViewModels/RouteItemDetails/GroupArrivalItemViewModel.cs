/*
 * Shows one receiver in a grouped arrival. It keeps that receiver's contact details and flags and
 * offers a command that dials the stored phone number through a call service.
 */
using Courier.Services.Interfaces;
using ReactiveUI;
using Splat;
using System.Reactive;
using System.Reactive.Linq;

namespace Courier.ViewModels.RouteItemDetails
{
    public class GroupArrivalItemViewModel : BaseViewModel
    {
        public GroupArrivalItemViewModel(
            string id,
            string receiverName,
            string phoneNumber,
            string address,
            bool express,
            bool hasAlcohol,
            ICallService callService = null)
        {
            Id = id;
            ReceiverName = receiverName;
            PhoneNumber = phoneNumber;
            Address = address;
            Express = express;
            HasAlcohol = hasAlcohol;

            // If no call service is passed in, one is resolved from the Splat locator. Passing one
            // in skips that lookup.
            callService ??= Locator.Current.GetService<ICallService>();
            // Whether the command can run is worked out once from the phone number. A null, empty
            // or whitespace-only number such as "  " gives false, and since the property never
            // changes, the command stays disabled.
            CallCommand = ReactiveCommand.Create(() =>
            {
                callService.Dial(PhoneNumber);
            }, Observable
                .Return(!string.IsNullOrWhiteSpace(PhoneNumber))
                .ObserveOn(RxApp.MainThreadScheduler));
        }

        #region Properties

        public string Id { get; }
        public string ReceiverName { get; }
        public string PhoneNumber { get; }
        public string Address { get; }
        public bool Express { get; }
        public bool HasAlcohol { get; }

        public ReactiveCommand<Unit, Unit> CallCommand { get; }

        #endregion
    }
}
