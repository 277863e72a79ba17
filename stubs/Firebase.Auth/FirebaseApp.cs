// Stand-in for Firebase.FirebaseApp: the app-wide Firebase entry the Android app starts, with the app's
// data folder.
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
        /// The folder of the app's data (the files folder of the Android context Firebase was
        /// started with), where Firebase keeps its state; null without one.
        /// </summary>
        internal string DataFolder { get; private set; }

        /// <summary>
        /// Starts Firebase once; later calls return the same app.
        /// </summary>
        public static FirebaseApp InitializeApp(object context)
        {
            lock (Mutex)
            {
                return Instance ??= new FirebaseApp { DataFolder = Property(Property(context, "FilesDir"), "AbsolutePath") as string };
            }
        }

        private static object Property(object owner, string name) => owner?.GetType().GetProperty(name)?.GetValue(owner);
    }
}
