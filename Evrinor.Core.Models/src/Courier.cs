namespace Evrinor.Core.Models
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Courier model.
    /// </summary>
    [DataContract]
    public class Courier
    {
        #region Constructors and Destructors

        /// <summary>
        /// Needed by the data contract serializer; both credentials stay null until set.
        /// </summary>
        public Courier() { }

        /// <summary>
        /// Note the parameter order is username first, password second.
        /// </summary>
        public Courier(
            string username,
            string password)
        {
            this.Password = password;
            this.Username = username;
        }


        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets or sets the username.
        /// </summary>
        /// <value>The email.</value>
        [DataMember(Name = "Username")]
        public string Username { get; set; }

        /// <summary>
        ///     Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        [DataMember(Name = "Password")]
        public string Password { get; set; }

        #endregion
    }
}
