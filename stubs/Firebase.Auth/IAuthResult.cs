// Stand-in for Firebase.Auth.IAuthResult: what a successful sign-in returns.
namespace Firebase.Auth
{
    public interface IAuthResult
    {
        FirebaseUser User { get; }
    }
}
