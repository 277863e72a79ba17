/*
 * Simulates login with a one-second delay, accepting any courier whose password equals one fixed
 * value and returning the same built-in profile.
 */
using System;
using System.Threading.Tasks;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;

namespace Evrinor.Service.Stubs
{
    public class UserStubService : BaseStubService, IUserService
    {
        private const int _delay = 1000;
        private Courier _courierToLogin;

        public async Task<LoginResult> Login(Courier courierToLogin)
        {
            await Task.Delay(_delay);

            // Any other password fails with a plain Exception, not a failed LoginResult.
            if (courierToLogin.Password != "test")
                throw new Exception();

            // Kept for the Courier property, which stays null until a login succeeds; Logout does
            // not clear it.
            _courierToLogin = courierToLogin;

            return LoginResult.Succesfull(_userProfile);
        }

        public async Task Logout()
        {
            await Task.Delay(_delay);
        }

        public async Task ClearStorage()
        {
            await Task.Delay(_delay);
        }

        public Task<UserProfile> GetProfile()
        {
            // Returns the built-in profile without delay, even before login.
            return Task.FromResult(_userProfile);
        }

        public Courier Courier => _courierToLogin;

        private UserProfile _userProfile = new UserProfile
        {
            ApplicationLanguage = "NL",
            ShareLocation = true,
            Theme = "EvriNorgo_Girls"
        };
    }
}
