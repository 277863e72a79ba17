// Stand-in for Firebase.Auth.GetTokenResult: an ID token of the signed-in user.
namespace Firebase.Auth
{
    public class GetTokenResult
    {
        internal GetTokenResult(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }
}
