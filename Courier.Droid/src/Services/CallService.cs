/*
 * Opens the phone's dialer with the given number filled in, by building a tel URI and starting a
 * dial intent from the current activity.
 */
using Android.Content;
using Android.Net;
using Courier.Services.Interfaces;
using Plugin.CurrentActivity;

namespace Courier.Droid.Services
{
    public class CallService: ICallService
    {
        private const string PhoneNumberScheme = "tel";

        public void Dial(string phoneNumber)
        {

            // ActionDial only fills in the dialer; the user still places the call, so no call
            // permission is needed.
            var intent = new Intent(Intent.ActionDial, Uri.FromParts(PhoneNumberScheme, phoneNumber, null));
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }
    }
}
