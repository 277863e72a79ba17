// Stand-in for Firebase.Auth.FirebaseAuth: signs in the accounts of a users JSON file (an array of
// { "uid", "email", "password", "displayName" }) and refuses the rest. The file is the one the
// COURIER_USERS_FILE environment variable names, else users.json beside this assembly; it is read
// on every call, so the back-end stand-in can share and change it. The signed-in user is kept in a file
// of the app's data folder (that of FirebaseApp) until sign-out, so it stays signed in across starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public class FirebaseAuth
    {
        public const string UsersFileVariable = "COURIER_USERS_FILE";

        private const string UserFileName = "firebase_auth_user.json";

        private static readonly Lazy<FirebaseAuth> LazyInstance = new Lazy<FirebaseAuth>(() => new FirebaseAuth());

        private volatile FirebaseUser _currentUser;

        private FirebaseAuth()
        {
        }

        public static FirebaseAuth Instance => LazyInstance.Value;

        /// <summary>
        /// Null while nobody is signed in.
        /// </summary>
        public FirebaseUser CurrentUser => _currentUser ??= ReadUser();

        public Task<IAuthResult> SignInWithEmailAndPasswordAsync(string email, string password) =>
            Task.Run<IAuthResult>(() =>
            {
                var account = FindAccount(email);
                if (account.Password != password)
                {
                    throw new FirebaseAuthInvalidCredentialsException("The password is invalid.");
                }

                _currentUser = new FirebaseUser(account.Uid, account.Email, account.DisplayName);
                if (UserFile is { } userFile)
                {
                    File.WriteAllText(userFile, JsonSerializer.Serialize(new Account { Uid = account.Uid, Email = account.Email, DisplayName = account.DisplayName }));
                }

                return new AuthResult(_currentUser);
            });

        public void SignOut()
        {
            _currentUser = null;
            if (UserFile is { } userFile)
            {
                File.Delete(userFile);
            }
        }

        /// <summary>
        /// The file of the signed-in user; null when Firebase was started without a data folder.
        /// </summary>
        private static string UserFile => FirebaseApp.Instance?.DataFolder is { } folder ? Path.Combine(folder, UserFileName) : null;

        private static FirebaseUser ReadUser()
        {
            var userFile = UserFile;
            if (userFile == null || !File.Exists(userFile))
            {
                return null;
            }

            var account = JsonSerializer.Deserialize<Account>(File.ReadAllText(userFile));
            return new FirebaseUser(account.Uid, account.Email, account.DisplayName);
        }

        /// <summary>
        /// No mail leaves this stand-in; an unknown account fails as it would on the server.
        /// </summary>
        public Task SendPasswordResetEmailAsync(string email) =>
            Task.Run(() => FindAccount(email));

        private Account FindAccount(string email)
        {
            var account = ReadAccounts()
                .FirstOrDefault(a => string.Equals(a.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

            return account ?? throw new FirebaseAuthInvalidUserException("There is no user record corresponding to this identifier.");
        }

        private IReadOnlyList<Account> ReadAccounts()
        {
            var path = Environment.GetEnvironmentVariable(UsersFileVariable)
                ?? Path.Combine(AppContext.BaseDirectory, "users.json");

            return JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(path)) ?? new List<Account>();
        }

        private class Account
        {
            [JsonPropertyName("uid")]
            public string Uid { get; set; }

            [JsonPropertyName("email")]
            public string Email { get; set; }

            [JsonPropertyName("password")]
            public string Password { get; set; }

            [JsonPropertyName("displayName")]
            public string DisplayName { get; set; }
        }

        private class AuthResult : IAuthResult
        {
            public AuthResult(FirebaseUser user)
            {
                User = user;
            }

            public FirebaseUser User { get; }
        }
    }
}
