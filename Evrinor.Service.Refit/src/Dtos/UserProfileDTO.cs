/*
 * Maps a REST user profile to the core UserProfile. Language, theme and location sharing are
 * copied, and ShowUnformattedAddress is taken from ShowParcelRawAddress. A null profile maps to
 * null.
 */
namespace Evrinor.Service.Refit.Dtos
{
    using Core.Models;


    using static Core.Models.UserProfile;

    public static class UserProfileDTO
    {
        public static UserProfile ToUserProfile(Service.Refit.RestObjects.UserProfile userProfile)
        {
            if (userProfile == null)
            {
                return null;
            }

            return new UserProfile
            {
                ApplicationLanguage = userProfile.ApplicationLanguage,
                Theme = userProfile.Theme,
                ShareLocation = userProfile.ShareLocation,
                ShowUnformattedAddress = userProfile.ShowParcelRawAddress
            };
        }
    }
}
