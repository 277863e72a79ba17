namespace Courier.Droid
{
    public static class Constants
    {
        /// <summary>
        /// Used with Google sign in; the request code identifies that result.
        /// </summary>
        public const string FirebaseClientId = "YOUR_FIREBASE_CLIENT_ID.apps.googleusercontent.com";
        public const int GoogleSignInRequestCode = 100;

        /// <summary>
        /// How often the device position is asked for while a route is driven.
        /// </summary>
        public static readonly System.TimeSpan LocationUpdateInterval = System.TimeSpan.FromSeconds(10);
    }
}
