/*
 * Turns the custom claims DTO into the app's User model.
 */
using Courier.Dto;
using Courier.Models;

namespace Courier.Factory.Interfaces
{
    public interface IUserFactory
    {
        User Create(CustomClaimsDto customClaimsDto);
    }
}
