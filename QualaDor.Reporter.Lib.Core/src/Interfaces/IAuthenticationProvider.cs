using System.Threading.Tasks;
using QualaDor.Reporter.Lib.Core.Domain;

namespace QualaDor.Reporter.Lib.Core.Interfaces
{
    /// <summary>
    /// Contract for signing in. Credentials holds the login data, and LoginASync runs the sign-in
    /// with the credentials it is given.
    /// </summary>
    public interface IAuthenticationProvider
    {
        LoginCredentials Credentials { get; set; }
        Task<LoginResult> LoginASync(LoginCredentials loginCredentials);
    }
}
