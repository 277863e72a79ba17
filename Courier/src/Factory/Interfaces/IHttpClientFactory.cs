using System.Net.Http;

namespace Courier.Factory.Interfaces
{
    /// <summary>
    /// Makes the HTTP clients that talk to the back-end; every request carries the signed-in
    /// user's token.
    /// </summary>
    public interface IHttpClientFactory
    {
        /// <summary>
        /// A client whose relative requests go to the given base address, or to the back-end's
        /// API when none is given.
        /// </summary>
        HttpClient Create(string baseAddress = null);
    }
}
