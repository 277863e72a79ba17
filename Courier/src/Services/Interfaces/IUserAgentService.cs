/*
 * Supplies the product version and comment strings, the two parts of a User-Agent product token.
 */
namespace Courier.Services.Interfaces
{
    public interface IUserAgentService
    {
        string ProductVersion { get; }

        string Comment { get; }
    }
}
