/*
 * Contract with a single method that records the given user identifier string.
 */
namespace Courier.Services.Interfaces
{
    public interface IAppCenterService
    {
        void SetUserId(string userId);
    }
}
