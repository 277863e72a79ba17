// Stand-in for the back-ends' account check: the accounts of the users file that the Firebase
// sign-in stand-in reads too ({ "uid", "email", "password", "displayName" }). Courier sends the
// Firebase ID token (the uid) as a bearer token, Evrinor the e-mail and password as basic
// authentication. The file is read on every request, so a changed file counts at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Http;

namespace Backend
{
    internal sealed class Users
    {
        private readonly string _file;

        public Users(string file)
        {
            _file = file;
        }

        /// <summary>
        /// The uid that the request's bearer token names, or null when it names no user.
        /// </summary>
        public string UidOf(HttpRequest request)
        {
            var header = Parse(request);
            return header?.Scheme == "Bearer" && !string.IsNullOrEmpty(header.Parameter)
                ? Read().FirstOrDefault(user => user.Uid == header.Parameter)?.Uid
                : null;
        }

        /// <summary>
        /// The e-mail of the user whose e-mail and password the request's basic authentication
        /// gives, or null.
        /// </summary>
        public string EmailOf(HttpRequest request)
        {
            var header = Parse(request);
            if (header?.Scheme != "Basic" || string.IsNullOrEmpty(header.Parameter))
            {
                return null;
            }

            string credentials;
            try
            {
                credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Parameter));
            }
            catch (FormatException)
            {
                return null;
            }

            var separator = credentials.IndexOf(':');
            return separator < 0
                ? null
                : Read().FirstOrDefault(user =>
                    string.Equals(user.Email, credentials.Substring(0, separator), StringComparison.OrdinalIgnoreCase)
                    && user.Password == credentials.Substring(separator + 1))?.Email;
        }

        private static AuthenticationHeaderValue Parse(HttpRequest request) =>
            AuthenticationHeaderValue.TryParse(request.Headers.Authorization.ToString(), out var header) ? header : null;

        private List<User> Read() =>
            JsonSerializer.Deserialize<List<User>>(File.ReadAllText(_file), new JsonSerializerOptions { PropertyNameCaseInsensitive = true })
            ?? new List<User>();

        private sealed class User
        {
            public string Uid { get; set; }

            public string Email { get; set; }

            public string Password { get; set; }
        }
    }
}
