/*
 * Maps custom claims to a User. A null claims object gives a non-freemium user with null first and
 * last names.
 */
using Courier.Dto;
using Courier.Factory.Interfaces;
using Courier.Models;

namespace Courier.Factory
{
    public class UserFactory : IUserFactory
    {
        public User Create(CustomClaimsDto customClaimsDto)
            => new User
            {
                Freemium = customClaimsDto?.Freemium ?? false,
                FirstName = customClaimsDto?.FirstName,
                LastName = customClaimsDto?.LastName
            };
    }
}
