namespace EvriNor.Mobile.Core.Models
{
    /// <summary>
    /// The account a sign-in returned.
    /// </summary>
    public class AuthUser
    {
        public AuthUser(string id, string name, string email)
        {
            Id = id;
            Name = name;
            Email = email;
        }

        public string Id { get; }

        public string Name { get; }

        public string Email { get; }
    }
}
