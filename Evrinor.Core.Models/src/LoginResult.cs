/*
 * Outcome of a login attempt, created through two static factories because the constructor is
 * protected. Success carries an optional user profile and failure an optional exception. All three
 * properties have private setters, so callers can only read them.
 */
using System;

namespace Evrinor.Core.Models
{
    public class LoginResult 
    {
     protected LoginResult()
        { }

        public static LoginResult Succesfull(UserProfile userProfile = null)
        {
            return new LoginResult
            {
                Result = true,
                UserProfile = userProfile
            };
        }

        public static LoginResult Fail(Exception thrownException = null)
        {
            return new LoginResult
            {
                Result = false,
                ThrownException = thrownException
            };
        }

        public UserProfile UserProfile { get; private set; }
        public bool Result { get; private set; }
        public Exception ThrownException { get; private set; }
    }
}
