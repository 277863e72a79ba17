/*
 * Logs a courier in through the REST service, keeps the logged-in courier in memory and falls back
 * to an offline login. A successful online login stores the credentials and profile flags in
 * SettingsService. Those stored values are what let a later login succeed without a connection.
 */
using System;

using System.Threading.Tasks;
using Refit;
using Newtonsoft.Json;


using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;

using System.Reactive;
using System.Net.Http;
using System.Reactive.Linq;

namespace Evrinor.Service.Refit.Services
{
	public class UserService : BaseEvrinorService, IUserService
	{
		public UserService ( IEvrinorRestService restService ) : base ( restService )
		{
		}

		public async Task<LoginResult> Login ( Courier courierToLogin )
		{
		    try
		    {
                var loginResult = await RestService.Login(courierToLogin);
		        // Only a successful result updates the stored credentials and Courier; a rejected
		        // login is returned as it came.
		        if (loginResult.Result)
		        {
                    SettingsService.Username = courierToLogin.Username;
                    SettingsService.Password = courierToLogin.Password;
                    Courier = courierToLogin;
                    
		            if (loginResult.UserProfile != null)
		            {
                        SettingsService.SendLocationUpdates = loginResult.UserProfile.ShareLocation;
                        SettingsService.ShowUnformattedAddress = loginResult.UserProfile.ShowUnformattedAddress;
                    }
                    else
		            {
                        // Without a profile from the server, only the location-sharing setting is
                        // reset; the raw-address setting keeps its stored value.
                        SettingsService.ResetSendLocationUpdates();
		            }
		        }

		        return loginResult;
            }
		    catch (ConnectionException CE)
		    {
		        // The offline login succeeds only when a cached route exists, the username
		        // matches, and a non-empty stored password equals the given one by ordinal
		        // comparison. The returned profile is then rebuilt from the stored settings.
		        var cachedRptResult = await GetCachedSimpleRoute();
		        if (cachedRptResult != null
		            && SettingsService.Username == courierToLogin.Username
		            && !string.IsNullOrEmpty(SettingsService.Password)
		            && string.Equals(SettingsService.Password, courierToLogin.Password, StringComparison.Ordinal))
		        {
                    Courier = courierToLogin;
                    return LoginResult.Succesfull(new UserProfile()
                    {
                        ApplicationLanguage = SettingsService.Language,
                        ShareLocation = SettingsService.SendLocationUpdates,
                        ShowUnformattedAddress = SettingsService.ShowUnformattedAddress
                    });
		        }

		        return LoginResult.Fail(CE);

		    }
            catch (Exception ex)
		    {
		        // Any other exception from the online login is returned as a failed result instead
		        // of being thrown.
		        return LoginResult.Fail(ex);
		    }
		}

        public async Task Logout()
        {
            // Only the in-memory courier is cleared. The stored username and password remain, so
            // the offline path can log the same courier in again.
            Courier = null;
        }

        public Courier Courier { get; private set; }
    }
}
