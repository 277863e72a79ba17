namespace EvriNor.Mobile.Core.Models
{
    /// <summary>
    /// The account a sign-in returned.
    /// </summary>
    public class AuthUser
    {
        public AuthUser(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
