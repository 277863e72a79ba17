// Stand-in for Firebase.Auth.FirebaseUser: a signed-in account of the users file.
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public class FirebaseUser
    {
        internal FirebaseUser(string uid, string email, string displayName)
        {
            Uid = uid;
            Email = email;
            DisplayName = displayName;
        }

        public string Uid { get; }

        public string Email { get; }

        public string DisplayName { get; }

        /// <summary>
        /// The user's ID token: the user's uid, which the back-end stand-in looks up in the same
        /// users file.
        /// </summary>
        public Task<GetTokenResult> GetIdTokenAsync(bool forceRefresh) =>
            Task.FromResult(new GetTokenResult(Uid));
    }
}
