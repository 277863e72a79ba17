namespace QualaDor.Reporter.Lib.Core.Domain
{
    /// <summary>
    /// Resulting object after login action
    /// </summary>
    public class LoginResult
    {
        /// <summary>
        /// Initializies the login result
        /// </summary>
        /// <param name="success">Indicates whether the login was successful</param>
        public LoginResult(bool success)
        {
            // Success can be set only through the constructor. UserId stays settable afterwards.
            Success = success;
        }

        /// <summary>
        /// The ID of the logged in user
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Indicates whether the login was successful
        /// </summary>
        public bool Success { get; private set; }
    }
}
