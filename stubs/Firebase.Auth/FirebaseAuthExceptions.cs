// Stand-ins for the Firebase Auth sign-in failures: a wrong password, and an unknown account.
using System;

namespace Firebase.Auth
{
    public class FirebaseAuthException : Exception
    {
        public FirebaseAuthException(string message)
            : base(message)
        {
        }
    }

    public class FirebaseAuthInvalidCredentialsException : FirebaseAuthException
    {
        public FirebaseAuthInvalidCredentialsException(string message)
            : base(message)
        {
        }
    }

    public class FirebaseAuthInvalidUserException : FirebaseAuthException
    {
        public FirebaseAuthInvalidUserException(string message)
            : base(message)
        {
        }
    }
}
