namespace QualaDor.Reporter.Lib.Core.Domain
{
    /// <summary>
    /// Helper class for authenticating a user.
    /// </summary>
    public class LoginCredentials
    {
        /// <summary>
        /// The identifier of the account
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// The domain of the account
        /// </summary>
        public string Domain { get; set; }
        /// <summary>
        /// The Username of the account
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// The password of the account
        /// </summary>
        public string Password { get; set; }
    }
}
