// Stand-in for Firebase.FirebaseApp: the app-wide Firebase entry the Android app starts.
namespace Firebase
{
    public class FirebaseApp
    {
        private static readonly object Mutex = new object();

        private FirebaseApp()
        {
        }

        /// <summary>
        /// Null until <see cref="InitializeApp"/> has run.
        /// </summary>
        public static FirebaseApp Instance { get; private set; }

        /// <summary>
        /// Starts Firebase once; later calls return the same app.
        /// </summary>
        public static FirebaseApp InitializeApp(object context)
        {
            lock (Mutex)
            {
                return Instance ??= new FirebaseApp();
            }
        }
    }
}
