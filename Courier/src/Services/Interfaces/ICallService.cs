/*
 * Contract for dialling a phone number given as a string.
 */
namespace Courier.Services.Interfaces
{
    public interface ICallService
    {
        void Dial(string phoneNumber);
    }
}
